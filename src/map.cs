using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hex grid of map_W * map_H cells: cell x, y has id x + y * map_W, and odd columns sit half a
/// cell higher. It records what stands on each cell and builds each level from its prefabs.
/// </summary>
public class map : MonoBehaviour {
	public static map map_instance = null;
	public int map_W = 9;
	public int map_H = 7;

	//预制体
	public GameObject floor;
	public GameObject wall;
	public GameObject exit;
	public GameObject push_thing;
	public GameObject enemy;
	public GameObject[] resource;

	//每个格子上站着的东西(墙, 可推物, 敌人, 角色), 和隐身的格子
	public GameObject[] stand_obj;
	public bool[] stealth_cell;
	public int start_id;
	public int exit_id;
	Transform level_obj;
	List<int> free_cells;
	const float column_W = 0.8660254f;

	void Awake(){
		if (map_instance == null) {
			map_instance = this;
		} else if (map_instance != this) {
			Destroy (gameObject);
		}
	}

	public Vector3 get_position_by_id(int id){
		int x = id % map_W;
		return new Vector3 (x * column_W, id / map_W + (x % 2) * 0.5f, 0);
	}

	public int get_id_by_position(Vector3 pos){
		int x = (int)System.Math.Round (pos.x / column_W);
		int y = (int)System.Math.Round (pos.y - (x % 2) * 0.5f);
		if (x < 0 || x >= map_W || y < 0 || y >= map_H) {
			return -1;
		}
		return x + y * map_W;
	}

	public int get_map_id_by_face(int id, int face){
		if (id < 0) {
			return -1;
		}
		return get_id_by_position (get_position_by_id (id) + P_moveObj.facepoint (face));
	}

	/// <summary>
	/// The cell exists and nothing stands on it; flag is true for enemies, who keep off the exit.
	/// </summary>
	public bool is_move(int id, bool flag){
		return id >= 0 && id < map_W * map_H && stand_obj [id] == null && !(flag && id == exit_id);
	}

	public void update_map_id_by_move(int from, int to){
		stand_obj [to] = stand_obj [from];
		stand_obj [from] = null;
		stealth_cell [to] = stealth_cell [from];
		stealth_cell [from] = false;
	}

	public void set_stealth(int id){
		stealth_cell [id] = true;
	}

	public void dis_stealth(int id){
		stealth_cell [id] = false;
	}

	//在格子id上随机生成count个资源
	public void resource_generate(int count, int id){
		for (int i = 0; i < count; i++) {
			put (resource [Random.Range (0, resource.Length)], id);
		}
	}

	/// <summary>
	/// Clears the last level and lays the next: a wall ring, then at random free cells walls, the
	/// exit, the player's start, pushable things, level + 1 enemies and pick-ups.
	/// </summary>
	public void build_level(int level){
		if (level_obj != null) {
			Destroy (level_obj.gameObject);
		}
		level_obj = new GameObject ("level").transform;
		stand_obj = new GameObject[map_W * map_H];
		stealth_cell = new bool[map_W * map_H];
		free_cells = new List<int> ();
		for (int id = 0; id < map_W * map_H; id++) {
			put (floor, id);
			int x = id % map_W, y = id / map_W;
			if (x == 0 || y == 0 || x == map_W - 1 || y == map_H - 1) {
				stand_obj [id] = put (wall, id);
			} else {
				free_cells.Add (id);
			}
		}
		for (int i = 0; i < 5; i++) {
			stand (wall);
		}
		exit_id = take ();
		put (exit, exit_id);
		start_id = take ();
		stand_obj [start_id] = playerMove.instance.gameObject;
		for (int i = 0; i < 2; i++) {
			stand (push_thing);
		}
		for (int i = 0; i <= level; i++) {
			stand (enemy);
		}
		for (int i = 0; i < 3; i++) {
			resource_generate (1, take ());
		}
	}

	public GameObject put(GameObject prefab, int id){
		GameObject obj = Instantiate (prefab, get_position_by_id (id), Quaternion.identity);
		obj.transform.parent = level_obj;
		return obj;
	}

	void stand(GameObject prefab){
		int id = take ();
		stand_obj [id] = put (prefab, id);
	}

	int take(){
		int i = Random.Range (0, free_cells.Count);
		int id = free_cells [i];
		free_cells.RemoveAt (i);
		return id;
	}
}
