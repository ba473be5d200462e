// Stand-in for the Unity engine (not the engine): saved settings, the mouse, the camera, the log,
// the application, immediate-mode GUI, and plain holders for sprites, sound and UI.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine {
	// Kept in a small file beside the program, so that a saved game outlives it.
	public static class PlayerPrefs {
		static Dictionary<string, string> data;
		static string path { get { return Application.dataPath + "/PlayerPrefs.json"; } }

		static Dictionary<string, string> all() {
			if (data == null)
				data = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
			return data;
		}
		static void set(string key, string value) {
			all()[key] = value;
			File.WriteAllText(path, JsonSerializer.Serialize(data));
		}
		public static void SetInt(string key, int value) { set(key, value.ToString()); }
		public static int GetInt(string key) { return all().TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : 0; }
		public static void SetString(string key, string value) { set(key, value); }
		public static string GetString(string key, string defaultValue) { return all().TryGetValue(key, out string v) ? v : defaultValue; }
		public static void DeleteAll() {
			data = new Dictionary<string, string>();
			File.Delete(path);
		}
	}

	public static class Input {
		public static Vector3 mousePosition;
		internal static bool down;
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		// The host's mouse: a click at a screen point, seen for one frame.
		public static void click(Vector3 position) {
			mousePosition = position;
			down = true;
		}
	}

	public class Camera {
		public static Camera main = new Camera();
		// A fixed orthographic view: 100 pixels a world unit, the world's origin at (100, 100).
		public Vector3 WorldToScreenPoint(Vector3 p) { return new Vector3(p.x * 100 + 100, p.y * 100 + 100, 0); }
	}

	public static class Debug {
		public static void Log(object message) { System.Console.WriteLine(message); }
	}

	public static class Application {
		public static string dataPath = System.AppContext.BaseDirectory.TrimEnd('/', '\\');
		// The scene asked for; the host builds it instead of the current one.
		public static string level;
		public static void LoadLevel(string name) { level = name; }
	}

	public class GUILayoutOption { }

	// During OnGUI, labels, fields and buttons are written to screen; a field returns what the user
	// typed for it, and a button is true in the frame the user pressed it.
	public static class GUILayout {
		public static StringBuilder screen = new StringBuilder();
		public static Dictionary<int, string> typed = new Dictionary<int, string>();
		public static string pressed;
		static int field;

		internal static void begin() {
			screen.Clear();
			field = 0;
		}
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static void Label(string text, params GUILayoutOption[] options) { screen.AppendLine(text); }
		public static string TextField(string text, params GUILayoutOption[] options) {
			if (typed.Remove(field, out string t)) text = t;
			screen.AppendLine("[" + field++ + "] " + text);
			return text;
		}
		public static bool Button(string text, params GUILayoutOption[] options) {
			screen.AppendLine("(" + text + ")");
			return pressed == text;
		}
	}

	public class Sprite : Object { }

	public class SpriteRenderer : Component {
		public Sprite sprite;
		public Color color = new Color(1, 1, 1, 1);
	}

	public class AudioClip : Object { }

	// No sound device here: playing is left out.
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public void Play() { }
	}
}

namespace UnityEngine.UI {
	public class Image : Behaviour {
		public Sprite sprite;
	}

	public class Text : Behaviour {
		public string text;
	}
}

namespace UnityEngine.SceneManagement {
	// The scripts name this namespace; nothing in it is called.
	internal class SceneManager { }
}
