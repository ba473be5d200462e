/*
 * Holds the eye marker prefab, a point object and the list of spawned range markers.
 */
using System.Collections.Generic;
using UnityEngine;

public class SKILL : MonoBehaviour {
	public GameObject Eye_obj;
	public GameObject eyeYpoint;
	//记录鼠标指向范围的图形
	public List<GameObject> eyeView = new List<GameObject> ();
}
