/*
 * Reads story text from an XML file in the data folder and shows it in an IMGUI form. CreateXml
 * writes a file with one sample entry only if none exists yet. ReadXml looks up a story_id element
 * by its id attribute, and the form calls it for gamestory.xml when the button is pressed.
 */
using UnityEngine;	
using System.Xml;   //xml命名空间
using System.IO;    //文件流
public class xmlSave : MonoBehaviour {

	/*
	好多个剧情，读取时根据id查找
	<?xml version="1.0" encoding="utf-8"?>
	<story>
		<story_id id="1">
			<story_txt>sdfasdfasdf</story_txt>

		</story_id>
	</story>
	*/

	public void CreateXml(string Fname){
		// An existing file is never overwritten.
		string path = Application.dataPath + "/"+Fname;
		if (!File.Exists(path)) {
			XmlDocument myXmlDoc = new XmlDocument();
			XmlElement root = myXmlDoc.CreateElement("story");

			//添加id对
			XmlElement story_id = myXmlDoc.CreateElement("story_id");
			story_id.SetAttribute("id", "1");

			//内容
			XmlElement story_txt = myXmlDoc.CreateElement("story_txt");
			story_txt.InnerText = "sdsfgsg";

			story_id.AppendChild (story_txt);
			root.AppendChild (story_id);

			myXmlDoc.AppendChild(root);
			myXmlDoc.Save(path);
		}
	}

	public string ReadXml(string Fname,string story_id){
		string path = Application.dataPath + "/"+Fname;
		if (File.Exists(path))
		{
			XmlDocument myXmlDoc = new XmlDocument();
			// With no resolver, Load does not fetch external entities or DTDs that the file refers
			// to.
			myXmlDoc.XmlResolver = null;
			myXmlDoc.Load(path);
			XmlNodeList childNodeList =  myXmlDoc.SelectSingleNode("story").ChildNodes;
			// Only the first story_id whose id attribute equals the input string is used, compared
			// as exact text.
			foreach (XmlElement tagNode in childNodeList)
			{
				if(tagNode.GetAttribute("id") == story_id){
					string s = string.Empty;
					foreach (XmlElement item in tagNode.ChildNodes) //是否包含其他子节点
					{
						// Every child's text gets a leading comma: children "a" and "b" give
						// ",a,b".
						s = s + "," + item.InnerText;
					}
					return s;
				}
			}
		}
		// A missing file or an unknown id both give an empty string.
		return string.Empty;
	}

	private string story = "none";
	private string str_id = "1";
	void OnGUI ()
	{
		GUILayout.Label("剧情:",GUILayout.Height(25));
		str_id = GUILayout.TextField(str_id,GUILayout.Height(25));
		GUILayout.Label(story,GUILayout.Height(250));

		if (GUILayout.Button ("显示数据",GUILayout.Height(25)))
		{
			// The typed id is passed through as it stands, and the result replaces the shown text
			// even when it is empty.
			story = ReadXml("gamestory.xml", str_id);
			Debug.Log (story);
		}
	}
}
