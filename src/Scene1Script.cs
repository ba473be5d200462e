/*
 * Draws an IMGUI form each frame; the button stores the typed text in PlayerPrefs under the typed
 * id, then loads scene "s2".
 */
using UnityEngine;

public class Scene1Script : MonoBehaviour {

	private string str = "剧情";
	private string str_id = "id1";

	void OnGUI()
	{
		GUILayout.Label("Unity3D数据存储示例程序",GUILayout.Height(25));
		GUILayout.Label("剧情id",GUILayout.Height(25));
		str_id = GUILayout.TextField(str_id,GUILayout.Height(25));
		GUILayout.Label("剧情：",GUILayout.Height(25));
		str = GUILayout.TextField(str,GUILayout.Height(25));
		// GUILayout.Button returns true only in the frame of the click, so saving and the scene
		// switch each happen once per click.
		if(GUILayout.Button("提交数据",GUILayout.Height(25)))
		{
			//存入数据
			PlayerPrefs.SetString(str_id,str);

			//跳到 S2 场景
			Application.LoadLevel("s2");
		}
	}
}
