/*
 * Push skill: the range check remembers the first pushable object on each face, and release asks
 * playerMove to push the object on the chosen face.
 */
using UnityEngine;

public class skill_push : skill_obj {

	//存储 范围内 可以进行所选择 移动的物体
	GameObject[] select_GameObject = new GameObject[6];


	public override void skill_release(Vector2 position,int face,Vector3 player_position){
		//推动可移动物
		if (playerMove.instance.push_obj (select_GameObject[face],face)) {
				audio_play ();
				playerMove.instance.end_of_round ();
		}
	}

	public override void attack_range(){
		// Every face is written on each call, so no face_select_init is needed.
		for (int i = 0; i <= 5; i++) {
			RaycastHit2D hit = playerMove.instance.get_gameobject_by_line (attack_len, blockinglayer_attack, i);
			Vector3 pos = new Vector3 (-1, -1, -1);
			if (hit.transform != null) {
				movObj temobj = hit.transform.GetComponent<movObj> ();
				if (temobj != null) {
					if (temobj.is_can_be_push) {
						pos = hit.transform.position;
						select_GameObject [i] = hit.transform.gameObject;
					}
				}
			}
			face_select [i] = pos;
		}
	}
}
