/*
 * Runs the game's turn cycle as a single shared instance. Start shows the home screen, and the
 * begin and continue buttons go through game_start and level_start, which lay out the level and
 * unpause. After that, each unpaused Update either lets the player act or starts the enemy
 * coroutine. That coroutine moves every enemy, waits for them, runs the player's per-turn checks,
 * and then either offers two rewards at the exit or hands the turn back. next moves on one level
 * at a time, saving each new level, until level_max ends the game.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The game flow: the home screen, a new game or a continue, the player's turn and then the
/// enemies', the exit with its two rewards, the next level, and the end.
/// </summary>
public class GameManage : MonoBehaviour {
	/// <summary>
	/// Awake keeps the first instance here and destroys any later copy's whole object.
	/// </summary>
	public static GameManage instance = null;
	//背包打开, 主页或关卡结束时暂停
	public bool pause = true;
	//角色死亡
	public bool Stop;
	public bool playerturn;
	//到达出口
	public bool is_next;
	public int level;
	public int level_max = 3;
	//没有固定按钮的技能: 快捷栏和第二个奖励
	static int[] free_skill = { 1, 4, 5, 6 };
	bool is_enemy_turn;
	bool is_over;

	void Awake(){
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy (gameObject);
		}
	}

	void Start(){
		rebegin ();
	}

	void Update(){
		if (Stop) {
			// is_over lets the death pause start only once, although Update keeps seeing Stop each
			// frame.
			if (!is_over) {
				is_over = true;
				StartCoroutine (UiManager.UiManager_instance.UI_Pause ());
			}
			return;
		}
		// is_enemy_turn stays true while the coroutine runs, so Update does not start a second
		// enemy turn in every frame it waits.
		if (pause || is_enemy_turn) {
			return;
		}
		if (playerturn) {
			playerMove.instance.player_turn_active ();
		} else {
			StartCoroutine (enemy_turn ());
		}
	}

	IEnumerator enemy_turn(){
		is_enemy_turn = true;
		//等子弹飞完
		yield return new WaitForSeconds (0.2f);
		GameObject[] enemies = GameObject.FindGameObjectsWithTag ("Enemy");
		foreach (GameObject obj in enemies) {
			obj.GetComponent<Enemy> ().enemy_turn ();
		}
		foreach (GameObject obj in enemies) {
			// The null check skips an enemy destroyed during the turn.
			while (obj != null && obj.GetComponent<Enemy> ().is_action) {
				yield return null;
			}
		}
		playerMove player = playerMove.instance;
		player.turn_timer ();
		player.state_change ();
		player.check_thing ();
		player.check_by_turn ();
		if (is_next) {
			UiManager.UiManager_instance.next_show ();
			UiManager.UiManager_instance.reward_spacing (0, 0);
			// The first reward is always skill 0, and the second is drawn from free_skill.
			UiManager.UiManager_instance.reward_spacing (free_skill [Random.Range (0, free_skill.Length)], 1);
		} else {
			playerturn = true;
		}
		is_enemy_turn = false;
	}

	//开始按钮
	public void begin(){
		game_start (1);
	}

	//继续按钮: 存档的关卡, 角色和背包
	public void UI_continue(){
		game_start (PlayerPrefs.GetInt ("lever_save"));
		playerMove.instance.player_data_load ();
		UiManager.UiManager_instance.UI_data_load ();
	}

	void game_start(int start_level){
		level = start_level;
		UiManager.UiManager_instance.UI_game_begin_init ();
		for (int i = 0; i < free_skill.Length; i++) {
			UiManager.UiManager_instance.OF_skill_spacing (free_skill [i], i);
		}
		level_start ();
		playerMove.instance.player_init (map.map_instance.start_id);
	}

	//重新开始按钮: 回到主页
	public void rebegin(){
		pause = true;
		Stop = false;
		UiManager.UiManager_instance.UI_Home_init ();
	}

	//选了奖励以后
	public void next(){
		UiManager.UiManager_instance.next_del ();
		// With level_max 3, the levels run 1, 2 and 3, and passing the exit of level 3 shows
		// success.
		if (level >= level_max) {
			UiManager.UiManager_instance.suc_show ();
			return;
		}
		level++;
		// The saved number is the level about to start, so continue resumes at the start of this
		// level.
		PlayerPrefs.SetInt ("lever_save", level);
		UiManager.UiManager_instance.UI_data_save ();
		playerMove.instance.player_data_save ();
		level_start ();
		playerMove.instance.player_init_by_next (map.map_instance.start_id);
	}

	void level_start(){
		SKILL_manager.skill_instance.SKILL_init ();
		map.map_instance.build_level (level);
		Stop = false;
		is_over = false;
		is_next = false;
		pause = false;
		playerturn = true;
	}
}
