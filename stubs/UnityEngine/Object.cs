// Stand-in for the Unity engine (not the engine): objects, components, the scene and its frames,
// with only what the game's scripts, the host and the tests call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		internal virtual bool alive() { return !destroyed; }
		// A destroyed object reads as null, as in the engine.
		public static bool operator ==(Object a, Object b) {
			bool la = (object)a != null && a.alive(), lb = (object)b != null && b.alive();
			return la && lb ? ReferenceEquals(a, b) : la == lb;
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		/// <summary>
		/// Removes the object from the scene at once, unlike Unity, which delays the destruction
		/// until the current frame's updates are done.
		/// </summary>
		public static void Destroy(GameObject obj) {
			if (obj == null) return;
			obj.destroyed = true;
			Frame.scene.Remove(obj);
			foreach (GameObject child in Frame.scene.Where(g => ReferenceEquals(g.transform.parent, obj.transform)).ToList())
				Destroy(child);
		}
		public static void Destroy(GameObject obj, float seconds) { Frame.later.Add((obj, Frame.time + seconds)); }

		// Copies the prefab and its components into the scene, then wakes the copies.
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
			// Copies only this object's components, not its children, and fields keep pointing
			// where the shallow copy left them; Unity clones the whole hierarchy and remaps
			// references inside it.
			GameObject copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
			foreach (Component c in original.components.Skip(1)) {
				Component clone = (Component)c.MemberwiseClone();
				clone.gameObject = copy;
				copy.components.Add(clone);
			}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (Component c in copy.components.ToList()) Frame.send(c, "Awake");
			return copy;
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf = true;
		public Transform transform;
		public GameObject gameObject { get { return this; } }
		internal List<Component> components = new List<Component>();

		public GameObject(string name = "GameObject") {
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Frame.scene.Add(this);
		}
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		/// <summary>
		/// Only sets the flag, unlike Unity, which also sends OnEnable or OnDisable.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }

		public T AddComponent<T>() where T : Component, new() {
			T c = new T { gameObject = this };
			components.Add(c);
			if (Frame.scene.Contains(this)) Frame.send(c, "Awake");
			return c;
		}
		public T GetComponent<T>() {
			foreach (Component c in components) if (c is T t) return t;
			return default(T);
		}
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Frame.scene.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
	}

	public class Component : Object {
		public GameObject gameObject;
		internal override bool alive() { return gameObject != null; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation;
		public Transform parent;
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		public void StartCoroutine(IEnumerator routine) {
			// The first part runs at once, the rest from the next frame on.
			Frame.Routine r = new Frame.Routine { owner = this, body = routine, frame = -1 };
			if (r.step()) {
				r.frame = Frame.count;
				Frame.routines.Add(r);
			}
		}
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// The engine's player loop: one scene, and a step that runs one frame of it.
	public static class Frame {
		public static List<GameObject> scene = new List<GameObject>();
		internal static int count;
		internal static float time;
		const float delta = 0.02f;
		internal static List<Routine> routines = new List<Routine>();
		internal static List<(GameObject obj, float at)> later = new List<(GameObject, float)>();
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		internal class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public float wake;
			public int frame;
			public bool step() {
				if (owner == null) return false;
				if (time < wake || frame == count) return true;
				if (!body.MoveNext()) return false;
				wake = body.Current is WaitForSeconds w ? time + w.seconds : 0;
				return true;
			}
		}

		// Messages are found by name on the most derived class that declares them.
		internal static void send(Component c, string message, params object[] args) {
			if (!(c is MonoBehaviour)) return;
			for (System.Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType) {
				MethodInfo m = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (m != null) {
					m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
					return;
				}
			}
		}

		static List<MonoBehaviour> behaviours() {
			return scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
		}

		public static void step() {
			count++;
			List<MonoBehaviour> live = behaviours();
			foreach (MonoBehaviour b in live) if (b != null && !b.started) { b.started = true; send(b, "Start"); }
			foreach (MonoBehaviour b in live) if (b != null) send(b, "Update");
			foreach (Routine r in routines.ToList()) if (!r.step()) routines.Remove(r);
			time += delta;
			foreach (var d in later.ToList()) if (d.at <= time) { later.Remove(d); Object.Destroy(d.obj); }
			triggers();
			GUILayout.begin();
			foreach (MonoBehaviour b in live) if (b != null) send(b, "OnGUI");
			Input.down = false;
			GUILayout.pressed = null;
		}

		// OnTriggerEnter2D goes to both objects when a pair with a trigger starts to overlap.
		static void triggers() {
			List<Collider2D> all = scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++) {
					Collider2D a = all[i], b = all[j];
					// Overlap is a fixed-radius distance test between any two enabled colliders,
					// and no Rigidbody2D is needed, unlike Unity, which sends trigger messages
					// only when one of the pair has one.
					if ((a.isTrigger || b.isTrigger) && Vector3.Distance(a.transform.position, b.transform.position) < 2 * Collider2D.radius)
						now.Add((a, b));
				}
			foreach ((Collider2D a, Collider2D b) in now.Where(p => !touching.Contains(p)).ToList()) {
				foreach (Component c in a.gameObject.components.ToList()) if (a != null && b != null) send(c, "OnTriggerEnter2D", b);
				foreach (Component c in b.gameObject.components.ToList()) if (a != null && b != null) send(c, "OnTriggerEnter2D", a);
			}
			touching = now;
		}

		// Ends the scene: every object goes, with its coroutines and pending destroys.
		public static void clear() {
			foreach (GameObject g in scene.ToList()) Object.Destroy(g);
			routines.Clear();
			later.Clear();
			touching.Clear();
		}
	}
}
