using UnityEngine;

/// <summary>
/// An enemy: each turn it closes in on the player it sees, is on warn when the player is near and
/// on danger next to it, and poisons on the turn after danger.
/// </summary>
public class Enemy : movObj {
	public bool is_die;
	//在角色旁边, 下回合下毒
	public bool danger;
	//角色在附近
	public bool warn;
	bool is_stun;

	public void set_die(){
		is_die = true;
		danger = false;
		warn = false;
		tag = "die_enemy";
		is_can_be_push = true;
	}

	//跳过下一回合
	public void stun(){
		is_stun = true;
	}

	//到角色的距离, 一格为1
	float player_distance(int id){
		return Vector3.Distance (map.map_instance.get_position_by_id (id), map.map_instance.get_position_by_id (playerMove.instance.map_id));
	}

	public void enemy_turn(){
		if (is_die) {
			return;
		}
		if (is_stun) {
			is_stun = false;
			return;
		}
		playerMove player = playerMove.instance;
		//看不见隐身的角色
		if (map.map_instance.stealth_cell [player.map_id]) {
			danger = false;
			warn = false;
			return;
		}
		if (danger && player_distance (map_id) < 1.5f) {
			if (player.unrivalled_turn <= 0) {
				player.poisoning (3);
			}
		} else {
			//走向离角色最近的空格
			int best = -1;
			float nearest = player_distance (map_id);
			for (int face = 0; face <= 5; face++) {
				int id = map.map_instance.get_map_id_by_face (map_id, face);
				if (map.map_instance.is_move (id, true) && player_distance (id) < nearest) {
					best = id;
					nearest = player_distance (id);
					Face = face;
				}
			}
			if (best != -1) {
				map.map_instance.update_map_id_by_move (map_id, best);
				map_id = best;
				move (map.map_instance.get_position_by_id (best));
			}
		}
		float distance = player_distance (map_id);
		danger = distance < 1.5f;
		warn = !danger && distance < 2.5f;
	}
}
