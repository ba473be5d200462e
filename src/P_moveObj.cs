using System.Collections;
using UnityEngine;

/// <summary>
/// Parent of everything that moves on the hex grid: its cell, its face and its step animation.
/// </summary>
public class P_moveObj : SKILL {
	public int map_id;
	public int Face;
	//移动中
	public bool is_action;
	public LayerMask blockinglayer;
	public Collider2D polycoll;

	protected void Awake(){
		polycoll = GetComponent<Collider2D> ();
	}

	protected void Start(){
		//按位置记录所在格子
		map_id = map.map_instance.get_id_by_position (transform.position);
	}

	/// <summary>
	/// One cell toward face 0..5: face 0 points up and each face turns 60 degrees clockwise.
	/// </summary>
	public static Vector3 facepoint(int face){
		double angle = face * System.Math.PI / 3;
		return new Vector3 ((float)System.Math.Sin (angle), (float)System.Math.Cos (angle), 0);
	}

	//点击方向最近的面
	public int MovePoint(Vector3 mouse, Vector3 player){
		double angle = System.Math.Atan2 (mouse.x - player.x, mouse.y - player.y) * 180 / System.Math.PI;
		return ((int)System.Math.Round (angle / 60) + 6) % 6;
	}

	public void move(Vector3 end){
		is_action = true;
		StartCoroutine (moving (end));
	}

	//冲向目标格再回来
	public void attempt_move(Vector3 end){
		is_action = true;
		Vector3 start = transform.position;
		StartCoroutine (moving (start + (end - start) * 0.6f, start));
	}

	//每个目标点用5帧
	IEnumerator moving(params Vector3[] points){
		foreach (Vector3 end in points) {
			Vector3 start = transform.position;
			for (int i = 1; i <= 5; i++) {
				yield return null;
				transform.position = start + (end - start) * (i / 5f);
			}
		}
		is_action = false;
	}

	public void Destroy_eyeView(){
		foreach (GameObject eye in eyeView) {
			Destroy (eye);
		}
		eyeView.Clear ();
	}

	//只有角色会推东西
	public virtual bool push_obj(GameObject obj, int face){
		return false;
	}
}
