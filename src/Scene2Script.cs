/*
 * Shows text that scene s1 saved in PlayerPrefs. Start reads it for the default id, the button
 * reads it again for whatever id is typed, and a second button goes back to "s1".
 */
using UnityEngine;

public class Scene2Script : MonoBehaviour {

	private string str = "剧情";
	private string str_id = "id1";

	void Start () 
	{
		//S1 场景中存储的字符数据
		//第二个参数只是默认值。如果str_id表示的storage或数据没有存储的话。str 值为 DefaultValue;
		str = PlayerPrefs.GetString(str_id,"DefaultValue");
	}

	void OnGUI ()
	{
		GUILayout.Label("Unity3D数据存储示例程序",GUILayout.Height(25));
		GUILayout.Label("剧情id",GUILayout.Height(25));
		str_id = GUILayout.TextField(str_id,GUILayout.Height(25));
		GUILayout.Label("剧情：" + str,GUILayout.Height(25));

		if (GUILayout.Button ("显示",GUILayout.Height(25)))
		{
			// Typing a new id has no effect until this button is pressed.
			str = PlayerPrefs.GetString(str_id,"DefaultValue");
}
		if(GUILayout.Button("返回场景",GUILayout.Height(25)))
		{
			Application.LoadLevel("s1");
		}
	}
}
