using UnityEngine;

/// <summary>
/// A moving thing on the map that the player may push one cell along a face.
/// </summary>
public class movObj : P_moveObj {
	public bool is_can_be_push = true;

	public void push_move(int face, Vector3 end_pos){
		int new_map_id = map.map_instance.get_map_id_by_face (map_id, face);
		map.map_instance.update_map_id_by_move (map_id, new_map_id);
		map_id = new_map_id;
		move (end_pos);
	}
}
