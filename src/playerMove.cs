/*
 * Drives the player: each left click during the player's turn either moves one cell toward the
 * clicked face or, when skill markers are shown, fires the skill on the chosen face through
 * SKILL_manager. Movement, pushes and skills end the turn through end_of_round, whose coroutine
 * clears GameManage.playerturn only after is_action drops. turn_timer counts down stealth, poison
 * and unrivalled states, and power is stored in PlayerPrefs between levels. Map occupancy is kept
 * in step by passing old and new map_id to map.map_instance whenever the player changes cells.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class playerMove : P_moveObj {
	public LayerMask Exit;
	/// <summary>
	/// Singleton set in Awake; skills reach the player only through this reference.
	/// </summary>
	public static playerMove instance = null;
	/// <summary>
	/// World position of the object tagged "point"; its distance from the player's screen position
	/// is the largest click distance that is accepted.
	/// </summary>
	Vector3 point;

	//Layer
	public LayerMask blockinglayer_push;
	public LayerMask blockinglayer_thing;

	//用于技能范围存储技能范围
	public List<Vector3> select_list = new List<Vector3>(); //select_list中的选择范围是以到角色的距离排序的

	//选择技能框
	public bool is_skill;

	//SpriteRenderer
	public SpriteRenderer player_sprite;

	//状态
	public int stealth_turn;
	/// <summary>
	/// Each status counter is decremented by turn_timer, and zero means the status is off.
	/// </summary>
	public int poisoning_turn;
	public int unrivalled_turn;

	public bool stealth_flag;
	/// <summary>
	/// Serves as the bullet count for skill_gun and as the cost paid by skill_door; the UI image is
	/// updated only for values 0 to 7.
	/// </summary>
	public int power = 7;

	//语言
	public int text_i;

	//声音
	public AudioSource audio;
	public AudioClip audio_move;
	public AudioClip audio_attack;
	public AudioClip audio_die;
	public AudioClip audio_open_box;
	public AudioClip audio_be_attack;
	public AudioClip audio_door;
	public AudioClip audio_drink;
	public AudioClip audio_get;

	/// <summary>
	/// Full reset for a new game: power goes back to 7 and every status is cleared.
	/// </summary>
	public void player_init(int id){
		gameObject.SetActive(true);
		is_skill = false;
		map_id = id;
		transform.position = map.map_instance.get_position_by_id(map_id);

		click_point_init ();
		power = 7;
		power_img_update ();
		stealth_turn = 0;
		poisoning_turn = 0;
		unrivalled_turn = 0;
		state_return ();
	}

	/// <summary>
	/// Used between levels: power, poison and unrivalled turns carry over, and only stealth is
	/// cleared and full opacity restored.
	/// </summary>
	public void player_init_by_next(int id){
		gameObject.SetActive(true);
		is_skill = false;
		map_id = id;
		transform.position = map.map_instance.get_position_by_id(map_id);

		click_point_init ();
		stealth_turn = 0;
		dis_stealth_fun ();
		state_return ();
	}

	public void click_point_init(){
		point = GameObject.FindGameObjectWithTag ("point").transform.position;
	}

	/// <summary>
	/// base.Awake runs before the singleton check, so the base setup also runs on a duplicate that
	/// is about to be destroyed.
	/// </summary>
	void Awake(){
        base.Awake();
		//控制输入单例
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			// A second player object destroys itself so instance keeps pointing at the first.
			Destroy (gameObject);
		}
	}

	/// <summary>
	/// The AudioSource and SpriteRenderer are fetched here, so sound and stealth calls made before
	/// Start would use unset fields.
	/// </summary>
	void Start () {
		//初始化点击
		point = GameObject.FindGameObjectWithTag ("point").transform.position;
		//初始化音效
		audio = GetComponent<AudioSource>();
		player_sprite = GetComponent<SpriteRenderer> ();

        base.Start();
    }

	//角色一回合的操作
	public void player_turn_active(){
		// Input is ignored while a move or push is still animating.
		if (is_action) {
			return;
		}
		if (Input.GetMouseButtonDown (0) && GameManage.instance.playerturn) {
			Vector3 player = Camera.main.WorldToScreenPoint(transform.position);
			// Clicks farther from the player than the point object are discarded.
			if (Vector3.Distance (Input.mousePosition, player) > Vector3.Distance (point, player)) {
				return;
			}
			Face = MovePoint (Input.mousePosition, player);
			// In skill mode a click never moves the player: a face with a marker fires the skill,
			// and any other face cancels it.
			if (is_skill) {
				int select_id = select (Face);
				if (select_id != -1) {
					Destroy_eyeView ();
					transform.GetComponent<SKILL_manager> ().skill_enable (new Vector2 (select_list [select_id].x, select_list [select_id].y),Face);
					return;
				} else {
					Destroy_eyeView ();
					transform.GetComponent<SKILL_manager> ().Deselect ();
					return;
				}
			} 
			// facepoint turns the face index into a one-cell offset that move_action adds to the
			// current position.
			Vector3 dir = facepoint(Face);
			move_action (dir.x, dir.y);
		}
	}

	public void end_of_round(){
		StartCoroutine (wait_end_turn ());
	}

	protected IEnumerator wait_end_turn(){
		// Waits until the current action finishes, so the enemies' turn cannot start
		// mid-animation.
		while (is_action) {
			yield return null;
		}
		GameManage.instance.playerturn = false;
	}

	/// <summary>
	/// Clears the player's is_action only when the pushed object has stopped, which in turn holds
	/// back wait_end_turn.
	/// </summary>
	protected IEnumerator wait_end_action(GameObject obj){
		while (obj.GetComponent<movObj> ().is_action) {
			yield return null;
		}
		is_action = false;
	}

	/// <summary>
	/// Probes only the destination cell: empty or exit cells are walked into, and enemies, dead
	/// enemies and pushable things are handed to attempt_move.
	/// </summary>
	protected void move_action(float xdir, float ydir){
		Vector2 start = transform.position;
		Vector2 end = start + new Vector2 (xdir, ydir);
		// The linecast runs from the destination cell to a point 0.1 units off diagonally, so it
		// detects what sits in that cell and not what lies along the path.
		start = end + new Vector2 (0.1f, 0.1f);
		RaycastHit2D hit = Physics2D.Linecast (end, start, blockinglayer | Exit);
		if (hit.transform == null || hit.transform.tag == "exit") {
			audio.clip = audio_move;
			audio.Play ();
			int new_map_id = map.map_instance.get_map_id_by_face (map_id, Face);
			// map_id changes only when the map allows the cell; an exit cell the map rejects is
			// still entered, but map_id keeps its old value.
			if (map.map_instance.is_move (new_map_id, false)) {
				update_map_id (new_map_id);
				move (end);
				end_of_round ();
			} else if (hit.transform != null && hit.transform.tag == "exit") {
				move (end);
				end_of_round ();
			}
			return;
		} else {
			if (hit.transform.tag == "Enemy" || hit.transform.tag == "die_enemy" || hit.transform.tag == "can_push_thing") {
				if (hit.transform.tag == "Enemy") {
					Enemy tem_enemy = hit.transform.GetComponent<Enemy> ();
					// An enemy that is in its danger or warn state cannot be bumped, and the turn
					// is not spent.
					if (tem_enemy.danger || tem_enemy.warn) {
						return;
					}
				}
				audio.clip = audio_attack;
				audio.Play ();
				// Bumping an enemy, dead enemy or pushable thing is handled by attempt_move and
				// costs the turn.
				attempt_move (end);
				end_of_round ();
				return;
			}
		}
	}

	/// <summary>
	/// The old and new ids go to the map before map_id is replaced, so the map can free the old
	/// cell.
	/// </summary>
	public void update_map_id(int new_map_id){
		map.map_instance.update_map_id_by_move (map_id,new_map_id);
		map_id = new_map_id;
	}

	/// <summary>
	/// Any Enemy that enters the player's trigger is stunned.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other){
		switch(other.tag){
		case "Enemy":
			other.GetComponent<Enemy> ().stun ();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Example: with len 3 the result is the player position plus three times the face's unit
	/// offset.
	/// </summary>
	public Vector2 get_pos_by_face_and_len(int face,int len){
		Vector3 dir = facepoint(face);
		Vector2 start = transform.position;
		Vector2 end = start + new Vector2 (dir.x, dir.y) * len;
		return end;
	}

	/// <summary>
	/// Returns the first hit on a line from 0.3 of a step outside the player to len cells away, so
	/// the player's own collider is skipped.
	/// </summary>
	public RaycastHit2D get_gameobject_by_line(int len,LayerMask blockinglayer_attack,int face){
		Vector3 facepoint_v3 = facepoint (face);
		Vector3 start_offset = facepoint (face) * 0.3f;
		Vector2 start = transform.position;
		Vector2 end = start + new Vector2 (facepoint_v3.x, facepoint_v3.y) * len;
		start += new Vector2 (start_offset.x, start_offset.y);
		//射出检测射线看路径上有没有敌人
		RaycastHit2D hit = Physics2D.Linecast (start, end, blockinglayer_attack);
		return hit;
	}

	/// <summary>
	/// Unlike get_gameobject_by_line, this checks only the target cell, casting from it 0.3 of a
	/// step farther along the face.
	/// </summary>
	public RaycastHit2D get_gameobject_by_check_pos(int len,LayerMask blockinglayer_attack,int face){
		Vector3 facepoint_v3 = facepoint (face);
		Vector3 start_offset = facepoint (face) * 0.3f;
		Vector2 start = transform.position;
		Vector2 end = start + new Vector2 (facepoint_v3.x, facepoint_v3.y) * len;
		start = end + new Vector2 (start_offset.x, start_offset.y);
		//射出检测射线看路径上有没有敌人
		RaycastHit2D hit = Physics2D.Linecast (end, start, blockinglayer_attack);
		return hit;
	}
		
	//技能中记录6个方向上的技能范围
	public bool attack_range(Vector3[] select_face){
		// A second call while markers are shown works as a toggle: it clears them and returns
		// false.
		if (is_skill) {
			Destroy_eyeView ();
			return false;
		}
		select_list.Clear ();
		// A face whose entry equals this value has no target and gets no marker.
		Vector3 False_vector = new Vector3 (-1, -1, -1);
		for (int i = 0; i <= 5; i++) {
			Vector3 pos = select_face[i];
			if (pos != False_vector) {
				if (!is_skill) {
					is_skill = true;
				}
				GameObject temeye = Instantiate (Eye_obj, pos, Quaternion.identity);
				temeye.transform.parent = transform;
				eyeView.Add (temeye);
				// x and y hold the marker position and z holds the face index 0–5 that select
				// matches against; entries are added in face order.
				select_list.Add (new Vector3 (pos.x, pos.y,i));
			}
		}
		return is_skill;
	}

	public void Destroy_eyeView(){
		is_skill = false;
		base.Destroy_eyeView ();
	}

	/// <summary>
	/// Returns the index in select_list of the entry for this face, or -1 if that face has no
	/// marker.
	/// </summary>
	int select(int face){
		for (int i = 0; i < select_list.Count; i++) {
			Vector3 temvec = select_list [i];
			if (face == temvec.z) {
				return i;
			}
		}
		return -1;
	}

	public override bool push_obj(GameObject obj,int face){
		// is_action is set first so that end_of_round, called by skill_push after this returns,
		// waits for the push to finish.
		is_action = true;
		Vector2 start = obj.gameObject.transform.position;
		Vector3 dir = facepoint (face);
		Vector2 end = start + new Vector2 (dir.x, dir.y);
		// Checks the cell beyond the object on blockinglayer_push; only an empty cell lets the
		// push go ahead.
		start = end + new Vector2 (0.1f, 0.1f);
		//检查障碍
		RaycastHit2D hit = Physics2D.Linecast (end, start, blockinglayer_push);
		if (hit.transform == null) {
			Vector3 end_pos = obj.gameObject.transform.position + dir;
			obj.GetComponent<movObj> ().push_move (face, end_pos);
			StartCoroutine (wait_end_action(obj));
			// The player steps into the cell the object is leaving, and map_id moves one cell
			// along the face.
			Vector3 temp = obj.gameObject.transform.position;
			int new_map_id = map.map_instance.get_map_id_by_face (map_id, face);
			map.map_instance.update_map_id_by_move (map_id, new_map_id);
			map_id = new_map_id;
			move (temp);
			check_thing ();
			return true;
		}
		is_action = false;
		return false;
	}

	public void power_img_update(){
		if (power >= 0 && power < 8) {
			UiManager.UiManager_instance.set_Bullet_num_image (power);
		}
	}

	/// <summary>
	/// Clears lever_save, plays the death sound and sets GameManage.Stop.
	/// </summary>
	public void checkDie(){
		del_save ();
		audio.clip = audio_die;
		audio.Play ();
		GameManage.instance.Stop = true;
	}

	public void stealth_fun(){
		Color color = player_sprite.color;
		color.a = 0.5f;
		player_sprite.color = color;
	}

	public void dis_stealth_fun(){
		Color color = player_sprite.color;
		color.a = 1;
		player_sprite.color = color;
	}

	public void stealth(int turn_num){
		stealth_fun ();
		stealth_turn = turn_num;
	}

	/// <summary>
	/// Takes effect only while stealth_turn is above zero: the collider is turned off and the map
	/// marks the cell as stealthed.
	/// </summary>
	public void state_change(){
		if (stealth_turn > 0) {
			polycoll.enabled = false;
			map.map_instance.set_stealth (map_id);
		}
	}

	public void state_return(){
		polycoll.enabled = true;
		map.map_instance.dis_stealth (map_id);
	}

	/// <summary>
	/// Example with power 2 and poison 3: the first call leaves power 1 and poison 2, the second
	/// leaves power 0 and poison 1, and the third calls checkDie without decrementing the poison
	/// counter.
	/// </summary>
	public void turn_timer(){
		if ( stealth_turn > 0) {
			stealth_turn -- ;
			if (stealth_turn == 0) {
				dis_stealth_fun ();
				// Collider and map state come back together with full opacity, once the counter
				// reaches exactly zero.
				state_return ();
			}
		}
		if (poisoning_turn > 0) {
			if (power > 0) {
				power --;
				power_img_update ();
				poisoning_turn -- ;
				UiManager.UiManager_instance.state_turn_update (0, poisoning_turn);
				if (poisoning_turn <= 0) {
					UiManager.UiManager_instance.disShow_state (0);
				}
			} else {
				checkDie ();
			}
		}
		if (unrivalled_turn > 0) {
			unrivalled_turn-- ;
			UiManager.UiManager_instance.state_turn_update (1, unrivalled_turn);
			if (unrivalled_turn <= 0) {
				UiManager.UiManager_instance.disShow_state (1);
			}
		}
	}

	/// <summary>
	/// A short linecast on the player's own cell; the hit, which may be empty, goes to the UI to
	/// show what lies there.
	/// </summary>
	public void check_thing(){
		Vector2 start = transform.position;
		Vector2 end = start + new Vector2 (0.1f, 0.1f);
		RaycastHit2D hit = Physics2D.Linecast (start, end, blockinglayer_thing);
		UiManager.UiManager_instance.show_thing (hit);
	}

	/// <summary>
	/// If the player stands on an Exit-layer cell, the game is paused and flagged for the next
	/// level, and the player's turn ends.
	/// </summary>
	public void check_by_turn(){
		Vector2 start = transform.position;
		Vector2 end = start + new Vector2 (0.1f, 0.1f);
		RaycastHit2D hit = Physics2D.Linecast (start, end, Exit);
		if (hit.transform != null) {
			door ();
			GameManage.instance.pause = true;
			GameManage.instance.is_next = true;
			GameManage.instance.playerturn = false;
		}
	}

	public void poisoning(int turn){
		audio.clip = audio_be_attack;
		audio.Play ();
		poisoning_turn = turn;
		UiManager.UiManager_instance.show_state (0, turn);
	}

	public void dis_poisoning(){
		poisoning_turn = 0;
		UiManager.UiManager_instance.disShow_state (0);
	}

	public void unrivalled(int turn){
		unrivalled_turn = turn;
		UiManager.UiManager_instance.show_state (1, turn);
	}

	//记录角色信息
	public void player_data_save(){
		PlayerPrefs.SetInt ("power_save", power);
		PlayerPrefs.SetInt ("poisoning_turn_save", poisoning_turn);
		PlayerPrefs.SetInt ("unrivalled_turn_save", unrivalled_turn);
	}

	/// <summary>
	/// PlayerPrefs.GetInt returns 0 for a missing key, so loading with no save gives zero power and
	/// no statuses.
	/// </summary>
	public void player_data_load(){
		power = PlayerPrefs.GetInt ("power_save");
		poisoning_turn = PlayerPrefs.GetInt ("poisoning_turn_save");
		unrivalled_turn = PlayerPrefs.GetInt ("unrivalled_turn_save");
		power_img_update ();
		UiManager.UiManager_instance.show_state (0, poisoning_turn);
		UiManager.UiManager_instance.show_state (1, unrivalled_turn);
	}

	/// <summary>
	/// Only lever_save is reset; the stored power and status keys are left as they are.
	/// </summary>
	public void del_save(){
		PlayerPrefs.SetInt ("lever_save", 0);
		Debug.Log ("del_save");
	}

	public void open_box(){
		audio.clip = audio_open_box;
		audio.Play ();
	}

	public void door(){
		audio.clip = audio_door;
		audio.Play ();
	}

	public void drink(){
		audio.clip = audio_drink;
		audio.Play ();
	}
	public void get_thing(){
		audio.clip = audio_get;
		audio.Play ();
	}
}
