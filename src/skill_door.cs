/*
 * Teleports the player attack_len cells along a face at the cost of 2 power, provided the target
 * cell lies on the map and holds a floor.
 */
using UnityEngine;

public class skill_door : skill_obj {

	public override void skill_release(Vector2 position,int face,Vector3 player_position){
		// Uses are read from the player's power, so this skill shares the gun's bullets.
		times = playerMove.instance.power;
		if (times < 2) {
			return;
		}
		//子弹
		times -= 2;
		UiManager.UiManager_instance.set_Bullet_num_image (times);
		playerMove.instance.power = times;

		//角色移动到指定位置
		int x = playerMove.instance.map_id;
		// Walks map ids one step at a time along the face to find the destination id.
		for (int i = 0; i < attack_len; i++) {
			x = map.map_instance.get_map_id_by_face (x, face);
		}
		map.map_instance.update_map_id_by_move (playerMove.instance.map_id, x);
		playerMove.instance.map_id = x;
		audio_play ();
		playerMove.instance.transform.position = position;
		playerMove.instance.check_thing ();
		playerMove.instance.end_of_round ();
	}

	public override void attack_range(){
		int i, j;
		face_select_init ();
		// Any map id outside 0 to W*H-1 counts as off the map.
		int map_max = map.map_instance.map_W * map.map_instance.map_H;
		bool is_check = true;
		for (j = 0; j <= 5; j++) {
			is_check = true;
			Vector3 pos = new Vector3 (-1, -1, -1);
			i = playerMove.instance.map_id;
			for (int k = 0; k < attack_len; k++) {
				i = map.map_instance.get_map_id_by_face (i, j);
				// Going off the map at any step rejects the face, even if later steps come back
				// onto the map.
				if (i < 0 || i >= map_max) {
					is_check = false;
				}
			}
			if (is_check) {
				RaycastHit2D hit = playerMove.instance.get_gameobject_by_check_pos (attack_len, blockinglayer_attack, j);
				// The target cell is offered only if the first thing found there is tagged
				// "floor".
				if ((hit.transform != null) && hit.transform.tag == "floor") {
					pos = map.map_instance.get_position_by_id (i);
				}
			}
			face_select [j] = pos;
		}
	}
}
