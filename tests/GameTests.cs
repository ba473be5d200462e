/*
 * Drives the game through Program.run, which takes text commands ("press" a named button, "click"
 * a face, "type" into a field) and returns the drawn screen, then checks both that text and the
 * live objects. Helpers share one static scene: start rebuilds it, clear empties the level around
 * cell 31, and place writes both the object and the map's stand_obj record that marks a cell as
 * taken. Most tests call start first, then move by face numbers 0 to 5 relative to wherever the
 * player stands now. Turns are counted through invulnerability, which the tests show dropping by
 * one per spent turn.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The scene that play builds is one static world: these tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
	/// <summary>
	/// Each access reads the current static instance, so tests that call Program.build again see
	/// the objects that build left behind.
	/// </summary>
	static map m { get { return map.map_instance; } }
	static playerMove p { get { return playerMove.instance; } }
	static UiManager ui { get { return UiManager.UiManager_instance; } }
	static string run(string line) { return Program.run(line); }

	// A new game on a level cleared to its floor and wall ring, the player in the middle (cell
	// 31), invulnerable for 9 turns so that the turns spent can be counted.
	static void start() {
		// Wiping saved prefs first keeps a level saved by an earlier test from adding a continue
		// button or changing the home screen.
		PlayerPrefs.DeleteAll();
		Program.build("game");
		run("press begin");
		clear();
		// turns reads 9 minus what is left, so after two spent turns unrivalled_turn is 7 and
		// turns is 2.
		p.unrivalled(9);
	}
	static void clear() {
		// ToList snapshots the children of "level" so that destroying some of them inside the loop
		// cannot disturb the walk over Frame.scene.
		foreach (GameObject g in Frame.scene.Where(g => g.transform.parent != null && g.transform.parent.gameObject.name == "level").ToList()) {
			int id = m.get_id_by_position(g.transform.position);
			// With nine cells to a row, id % 9 is the column and id / 9 the row; only columns 1..7
			// in rows 1..5 are emptied, so the outer ring keeps its walls and floor tiles stay
			// everywhere. Cell 31 is column 4, row 3, the middle.
			if (g.tag != "floor" && id % 9 > 0 && id % 9 < 8 && id / 9 > 0 && id / 9 < 6) Object.Destroy(g);
		}
		// No cell counts as the exit until a test sets one, as exit() does.
		m.exit_id = -1;
		// The old record is cleared before 31 is written, so the order also holds if the start
		// cell already was 31.
		m.stand_obj[p.map_id] = null;
		m.stand_obj[31] = p.gameObject;
		p.player_init_by_next(31);
	}
	static int turns { get { return 9 - p.unrivalled_turn; } }

	// The cell reached from the player's by these faces.
	static int cell(params int[] faces) { return faces.Aggregate(p.map_id, (id, face) => m.get_map_id_by_face(id, face)); }

	/// <summary>
	/// Things that lie underfoot (exit, resources) pass stands false, so their cell is not recorded
	/// as taken and the player can step onto it.
	/// </summary>
	static GameObject place(GameObject prefab, int id, bool stands = true) {
		GameObject g = m.put(prefab, id);
		if (stands) m.stand_obj[id] = g;
		return g;
	}
	static Enemy enemy(int id) { return place(m.enemy, id).GetComponent<Enemy>(); }
	// Bumping a thing below the player spends a turn without moving.
	static void wait() {
		// The push thing is added only when the cell below is empty, so an enemy or thing already
		// there is bumped instead.
		if (m.stand_obj[cell(3)] == null) place(m.push_thing, cell(3));
		run("click 3");
	}

	static skill_obj skill(int id) { return SKILL_manager.skill_instance.skill_list[id]; }
	// Puts the exit on a free cell next to the player and steps onto it.
	static string exit() {
		// First throws if none of the six neighbours is free, which fails the calling test.
		int face = Enumerable.Range(0, 6).First(f => m.is_move(cell(f), true));
		m.exit_id = cell(face);
		place(m.exit, m.exit_id, false);
		return run("click " + face);
	}

	[Fact]
	public void walking_moves_one_free_cell_with_its_record_and_wall_or_far_clicks_do_nothing() {
		start();
		int up = cell(0);
		run("click 0");
		Assert.Equal(up, p.map_id);
		Assert.True(p.transform.position == m.get_position_by_id(up));
		Assert.Same(p.gameObject, m.stand_obj[up]);
		Assert.Null(m.stand_obj[31]);
		Assert.Equal(1, turns);
		place(m.wall, cell(0));
		run("click 0");
		// A click 20 face steps below the player lands on no neighbouring cell; the empty command
		// then lets the queued click be handled.
		Input.click(Camera.main.WorldToScreenPoint(p.transform.position + P_moveObj.facepoint(3) * 20));
		run("");
		Assert.Equal(up, p.map_id);
		Assert.Equal(1, turns);
	}

	[Fact]
	public void bumping_stuns_a_calm_enemy_spends_the_turn_on_things_and_is_refused_on_warn() {
		start();
		Enemy e = enemy(cell(0));
		place(m.push_thing, cell(1));
		run("click 0");
		Assert.Equal(31, p.map_id);
		Assert.Equal(1, turns);
		// stunned: it skipped the turn that would have put it on danger
		Assert.False(e.danger);
		run("click 1");
		Assert.Equal(2, turns);
		Assert.True(e.danger);
		// The enemy now shows danger, so the bump is refused and the turn count stays at 2.
		run("click 0");
		Assert.Equal(2, turns);
	}

	[Fact]
	public void push_moves_the_thing_one_cell_and_the_player_into_its_cell_unless_blocked() {
		start();
		movObj thing = place(m.push_thing, cell(0)).GetComponent<movObj>();
		run("press PushSkill");
		// Only one neighbour holds a pushable thing, so only one marker is shown.
		Assert.Single(p.eyeView);
		run("click 0");
		// cell() now starts from the moved player, so the old face-0 cell is written from 31.
		Assert.Equal(m.get_map_id_by_face(31, 0), p.map_id);
		Assert.Equal(cell(0), thing.map_id);
		Assert.Same(thing.gameObject, m.stand_obj[cell(0)]);
		Assert.True(thing.transform.position == m.get_position_by_id(cell(0)));
		// The cell beyond the thing is walled, so this second push moves nothing and spends no
		// turn.
		place(m.wall, cell(0, 0));
		run("press PushSkill");
		run("click 0");
		Assert.Equal(cell(0), thing.map_id);
		Assert.Equal(1, turns);
	}

	[Fact]
	public void door_jumps_two_cells_for_two_power_and_needs_two() {
		start();
		int to = cell(0, 0);
		run("press DoorSkill");
		// All six cells two steps away are free after clear, so all six get a marker; the jump
		// costs 7 to 5 power.
		Assert.Equal(6, p.eyeView.Count);
		run("click 0");
		Assert.Equal(to, p.map_id);
		Assert.Equal(5, p.power);
		Assert.Contains("power 5", run(""));
		// With one power the jump is refused and the player stays where the first jump left them.
		p.power = 1;
		run("press DoorSkill");
		run("click 3");
		Assert.Equal(to, p.map_id);
		Assert.Equal(1, turns);
	}

	[Fact]
	public void a_second_press_or_a_face_without_marker_cancels_and_spends_nothing() {
		start();
		place(m.wall, cell(0, 0));
		run("press DoorSkill");
		// One of the six targets is now a wall, leaving five markers.
		Assert.Equal(5, p.eyeView.Count);
		run("press DoorSkill");
		Assert.Empty(p.eyeView);
		Assert.Equal(-1, SKILL_manager.skill_instance.select_id);
		run("press DoorSkill");
		// Face 0 lost its marker to the wall, so this click cancels the aim instead of jumping.
		run("click 0");
		Assert.Empty(p.eyeView);
		Assert.Equal(-1, SKILL_manager.skill_instance.select_id);
		Assert.Equal(31, p.map_id);
		Assert.Equal(7, p.power);
		Assert.Equal(0, turns);
	}

	[Fact]
	public void stepping_on_the_exit_ends_the_level_with_two_rewards() {
		start();
		m.exit_id = cell(0);
		place(m.exit, cell(0), false);
		string screen = run("click 0");
		Assert.True(GameManage.instance.is_next);
		Assert.Contains("shown: next_img", screen);
		Assert.Contains("reward [gun][", screen);
	}

	[Fact]
	public void an_enemy_closes_in_warns_and_poisons_the_turn_after_danger_unless_invulnerable() {
		start();
		p.unrivalled(0);
		// Three cells off, the enemy warns after one step; it shows danger on the next turn and
		// poisons on the turn after that.
		Enemy e = enemy(cell(1, 2, 1));
		wait();
		Assert.Equal(cell(1, 2), e.map_id);
		Assert.True(e.warn);
		wait();
		Assert.True(e.danger);
		Assert.Equal(0, p.poisoning_turn);
		wait();
		Assert.Equal(2, p.poisoning_turn);
		Assert.Equal(6, p.power);
		Assert.Contains("state [poison][-][2][-]", run(""));
		// While invulnerable the enemy does not poison again, so the count only falls from 2 to 1.
		p.unrivalled(3);
		wait();
		Assert.Equal(1, p.poisoning_turn);
		e.set_die();
		// A dead enemy stays where it is, and the poison runs out.
		int at = e.map_id;
		p.unrivalled(0);
		wait();
		Assert.Equal(0, p.poisoning_turn);
		Assert.Equal(at, e.map_id);
	}

	[Fact]
	public void fire_marks_only_lines_to_a_living_enemy_kills_it_and_needs_power() {
		start();
		Enemy e = enemy(cell(1, 1, 1));
		run("press FireSkill");
		// The enemy is three cells straight along face 1, which is the only line that gets a
		// marker.
		Assert.Single(p.eyeView);
		run("click 1");
		Assert.True(e.is_die);
		Assert.Equal("die_enemy", e.tag);
		Assert.True(e.is_can_be_push);
		Assert.Equal(6, p.power);
		Assert.Equal(1, turns);
		run("press FireSkill");
		// With no living enemy left, no line is marked.
		Assert.Empty(p.eyeView);
		Enemy other = enemy(cell(3, 3));
		p.power = 0;
		run("press FireSkill");
		// At zero power the shot is refused: the enemy lives and no turn is spent.
		run("click 3");
		Assert.False(other.is_die);
		Assert.Equal(1, turns);
	}

	[Fact]
	public void the_fire_trap_kills_the_first_enemy_on_it_goes_a_second_later_and_a_new_level_clears_it() {
		start();
		Enemy e = enemy(cell(0, 0));
		run("press OF_skill_apace1");
		run("click 0");
		GameObject trap = GameObject.FindGameObjectWithTag("fire");
		Assert.True(trap.transform.position == m.get_position_by_id(cell(0)));
		// Placing the trap from a quick slot spends no turn.
		Assert.Equal(0, turns);
		wait();
		Assert.True(e.is_die);
		// == null rather than Assert.Null, so the destroyed trap counts as null through
		// UnityEngine.Object's equality.
		Assert.True(trap == null);
		run("press OF_skill_apace1");
		run("click 1");
		GameManage.instance.next();
		Assert.Null(GameObject.FindGameObjectWithTag("fire"));
	}

	[Fact]
	public void poison_costs_power_each_turn_then_kills_and_nothing_acts_after() {
		start();
		p.unrivalled(0);
		PlayerPrefs.SetInt("lever_save", 2);
		p.power = 1;
		p.poisoning(3);
		wait();
		// Poison takes the last power without ending the game; the death comes on the next turn.
		Assert.Equal(0, p.power);
		Assert.False(GameManage.instance.Stop);
		string screen = run("click 3");
		Assert.True(GameManage.instance.Stop);
		Assert.Contains("shown: rebegin overgame_text", screen);
		// Death clears the saved level back to 0.
		Assert.Equal(0, PlayerPrefs.GetInt("lever_save"));
		// After the stop, clicks and skill presses are ignored and leave nothing selected.
		run("click 0");
		run("press DoorSkill");
		Assert.Equal(31, p.map_id);
		Assert.Equal(-1, SKILL_manager.skill_instance.select_id);
	}

	[Fact]
	public void stealth_hides_for_three_turns_cure_clears_poison_invulnerability_counts_down() {
		start();
		p.unrivalled(0);
		Enemy e = enemy(cell(0));
		run("press OF_skill_apace2");
		Assert.Contains("half transparent", run("click 0"));
		wait();
		int at = e.map_id;
		// While hidden the player can move next to the enemy, and it neither moves nor turns to
		// danger.
		run("click 2");
		Assert.Equal(at, e.map_id);
		Assert.False(e.danger);
		Assert.Equal(0, p.poisoning_turn);
		wait();
		Assert.DoesNotContain("half transparent", run(""));
		Assert.True(p.polycoll.enabled);
		p.poisoning(3);
		run("press OF_skill_apace3");
		run("click 0");
		Assert.Equal(0, p.poisoning_turn);
		Assert.Contains("state [-][-][-][-]", run(""));
		// Putting skill 6 in the bag and using it shows invulnerability for three turns; one turn
		// later two remain.
		ui.box_spacing(SKILL_manager.skill_instance.skill_list[6]);
		run("press BOX_open");
		run("press Box_space1");
		run("click 0");
		Assert.Contains("state [-][unrivalled][-][3]", run(""));
		wait();
		Assert.Equal(2, p.unrivalled_turn);
	}

	[Fact]
	public void the_map_walls_each_level_adds_enemies_later_and_knows_neighbours_across_columns() {
		start();
		m.build_level(3);
		Assert.Equal(4, GameObject.FindGameObjectsWithTag("Enemy").Length);
		// 63 floors is 9 columns times 7 rows, one for every cell.
		Assert.Equal(33, GameObject.FindGameObjectsWithTag("wall").Length);
		Assert.Equal(63, GameObject.FindGameObjectsWithTag("floor").Length);
		Assert.Single(GameObject.FindGameObjectsWithTag("exit"));
		Assert.Same(p.gameObject, m.stand_obj[m.start_id]);
		// Face 0 adds 9 and face 3 subtracts 9. Side neighbours shift by column: 31 (column 4)
		// reaches 32 and 30 on its own row, while 32 (column 5) reaches 41 and 40 one row up.
		Assert.Equal(new[] { 40, 32, 23, 22, 21, 30 }, Enumerable.Range(0, 6).Select(f => m.get_map_id_by_face(31, f)));
		Assert.Equal(new[] { 41, 42, 33, 23, 31, 40 }, Enumerable.Range(0, 6).Select(f => m.get_map_id_by_face(32, f)));
		// Off the grid, or starting from -1, the answer is -1.
		Assert.Equal(-1, m.get_map_id_by_face(0, 3));
		Assert.Equal(-1, m.get_map_id_by_face(-1, 0));
		Assert.False(m.is_move(m.exit_id, true));
		Assert.True(m.is_move(m.exit_id, false));
	}

	[Fact]
	public void home_offers_continue_only_when_a_level_is_saved() {
		PlayerPrefs.DeleteAll();
		Program.build("game");
		Assert.EndsWith("shown: begin_img1 begin", run(""));
		// A button not on screen is refused with a message instead of being pressed.
		Assert.Equal("UI_continue is not shown", run("press UI_continue"));
		Assert.Equal("FireSkill is not shown", run("press FireSkill"));
		PlayerPrefs.SetInt("lever_save", 2);
		Program.build("game");
		Assert.EndsWith("shown: begin_img1 begin UI_continue", run(""));
	}

	[Fact]
	public void begin_builds_level_one_with_the_player_on_its_start_cell_at_full_power() {
		PlayerPrefs.DeleteAll();
		Program.build("game");
		string screen = run("press begin");
		Assert.Equal(1, GameManage.instance.level);
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("Enemy").Length);
		Assert.Equal(m.start_id, p.map_id);
		Assert.True(p.transform.position == m.get_position_by_id(m.start_id));
		Assert.Contains("power 7  bag [-][-][-][-] shut  quick [fire_trap][stealth][cure]", screen);
		Assert.Contains("state [-][-][-][-]", screen);
		Assert.EndsWith("shown: ", screen);
		Assert.True(GameManage.instance.playerturn);
	}

	[Fact]
	public void a_turn_lets_the_enemies_act_counts_the_states_down_and_shows_the_thing_underfoot() {
		start();
		Enemy e = enemy(cell(1, 2, 1));
		int before = e.map_id;
		// The resource is placed underfoot-style on the cell the player steps onto, so the screen
		// names it after the move.
		place(m.resource[0], cell(0), false);
		p.poisoning(3);
		string screen = run("click 0");
		Assert.NotEqual(before, e.map_id);
		Assert.Equal(2, p.poisoning_turn);
		Assert.Equal(8, p.unrivalled_turn);
		Assert.Contains("thing resource_bullet", screen);
		Assert.True(GameManage.instance.playerturn);
	}

	[Fact]
	public void get_thing_fills_power_to_seven_puts_scrolls_in_the_bag_and_leaves_what_does_not_fit() {
		start();
		// A bullet at full power is not taken and stays underfoot; at 6 power it fills to 7 and is
		// used up.
		Assert.Contains("thing -", run("press get_thing"));
		place(m.resource[0], 31, false);
		p.check_thing();
		Assert.Contains("thing resource_bullet", run("press get_thing"));
		p.power = 6;
		Assert.Contains("power 7", run("press get_thing"));
		Assert.Null(ui.thing_obj);
		place(m.resource[3], 31, false);
		p.check_thing();
		Assert.Contains("bag [cure][-][-][-]", run("press get_thing"));
		// The cure plus three more skills fills all four bag slots, so the invulnerability scroll
		// stays on the ground.
		for (int i = 0; i < 3; i++) ui.box_spacing(skill(4));
		place(m.resource[4], 31, false);
		p.check_thing();
		Assert.Contains("thing resource_unrivalled", run("press get_thing"));
		Object.Destroy(ui.thing_obj);
		GameObject box = place(m.resource[2], 31, false);
		p.check_thing();
		run("press get_thing");
		Assert.True(box == null);
		// After the box is opened, exactly one of these holds: the player is poisoned for 3 turns
		// or a thing is left underfoot.
		Assert.True(p.poisoning_turn == 3 ^ ui.thing_obj != null);
	}

	[Fact]
	public void the_bag_pauses_while_open_its_slots_aim_and_empty_on_release_but_quick_slots_stay() {
		start();
		ui.box_spacing(skill(5));
		Assert.Contains("open", run("press BOX_open"));
		Assert.True(GameManage.instance.pause);
		run("click 0");
		Assert.Equal(31, p.map_id);
		Assert.EndsWith("shown: ", run("press BOX_close"));
		Assert.False(GameManage.instance.pause);
		run("press BOX_open");
		// An empty bag slot keeps the bag open and selects nothing.
		run("press Box_space2");
		Assert.True(ui.Box_is_open);
		Assert.Equal(-1, SKILL_manager.skill_instance.select_id);
		run("press Box_space1");
		Assert.False(ui.Box_is_open);
		Assert.Equal(5, SKILL_manager.skill_instance.select_id);
		Assert.Contains("bag [-][-][-][-]", run("click 0"));
		// Quick slot 3 holds skill 5 as well, and unlike the bag slot it stays filled after use.
		run("press OF_skill_apace3");
		Assert.Equal(5, SKILL_manager.skill_instance.select_id);
		Assert.Contains("quick [fire_trap][stealth][cure]", run("click 0"));
	}

	[Fact]
	public void a_reward_starts_the_next_level_carrying_power_poison_and_invulnerability_and_the_last_ends_in_success() {
		start();
		p.power = 5;
		p.poisoning(3);
		p.stealth(3);
		Assert.Contains("reward [gun][", exit());
		run("press reward_sec1");
		Assert.Equal(2, GameManage.instance.level);
		Assert.Same(p.gameObject, m.stand_obj[m.start_id]);
		Assert.Equal(5, p.power);
		// Power, poison and invulnerability carry into level 2, while stealth is dropped and the
		// collider turns back on.
		Assert.Equal(2, p.poisoning_turn);
		Assert.Equal(8, p.unrivalled_turn);
		Assert.Equal(0, p.stealth_turn);
		Assert.True(p.polycoll.enabled);
		Assert.EndsWith("shown: ", run(""));
		// Setting level 3 and clearing makes the next exit the last one, so its reward ends in
		// success.
		GameManage.instance.level = 3;
		clear();
		exit();
		Assert.EndsWith("shown: rebegin suc_img", run("press reward_sec2"));
	}

	[Fact]
	public void each_new_level_is_saved_and_continue_brings_it_back_after_a_restart() {
		start();
		ui.box_spacing(skill(6));
		p.power = 4;
		p.poisoning(3);
		exit();
		run("press reward_sec1");
		// Rebuilding the scene stands in for a restart; continue restores the saved power, bag and
		// states.
		Program.build("game");
		string screen = run("press UI_continue");
		Assert.Equal(2, GameManage.instance.level);
		Assert.Contains("power 4  bag [unrivalled][-][-][-]", screen);
		Assert.Contains("state [poison][unrivalled][2][8]", screen);
	}

	[Fact]
	public void rebegin_goes_home_after_death_and_the_note_shows_and_hides() {
		start();
		p.unrivalled(0);
		p.power = 0;
		p.poisoning(3);
		wait();
		Assert.True(GameManage.instance.Stop);
		Assert.EndsWith("shown: begin_img1 begin", run("press rebegin"));
		Assert.EndsWith("UI_note", run("press show_note"));
		Assert.EndsWith("shown: begin_img1 begin", run("press dis_show_note"));
	}

	[Fact]
	public void the_game_screen_draws_each_kind_of_cell_where_it_stands_and_the_ui() {
		start();
		enemy(cell(0));
		place(m.push_thing, cell(1));
		enemy(cell(2)).set_die();
		place(m.resource[0], cell(4), false);
		place(m.exit, cell(5), false);
		m.put(((skill_boom)skill(1)).Instantiate_obj, cell(3));
		string screen = run("press DoorSkill");
		string[] rows = screen.Split('\n');
		// Each cell takes two text rows and two columns: the player in column 4 is at row 7,
		// column 8, the enemy one cell up at row 5, and the door marker two cells up at row 3.
		Assert.Equal('@', rows[7][8]);
		Assert.Equal('E', rows[5][8]);
		Assert.Equal('*', rows[3][8]);
		foreach (char c in "#.Oxb>^") Assert.Contains(c, screen);
		Assert.Contains("power 7  bag [-][-][-][-] shut  quick [fire_trap][stealth][cure]  aim 3", screen);
		Assert.Contains("state [-][unrivalled][-][9]  thing -", screen);
	}

	[Fact]
	public void sample_s1_stores_a_text_by_id_that_s2_reads_and_the_file_keeps() {
		PlayerPrefs.DeleteAll();
		Program.build("s1");
		run("type 1 hello");
		// The text typed in field 1 is stored under id1 and written to PlayerPrefs.json; an id
		// with no stored text reads DefaultValue.
		Assert.Contains("剧情：hello", run("press 提交数据"));
		run("type 0 id9");
		Assert.Contains("剧情：DefaultValue", run("press 显示"));
		Assert.Contains("(提交数据)", run("press 返回场景"));
		Assert.Contains("\"id1\":\"hello\"", File.ReadAllText(Application.dataPath + "/PlayerPrefs.json"));
	}

	[Fact]
	public void the_story_scene_shows_a_story_by_id_and_create_xml_never_overwrites() {
		Program.build("story");
		run("type 0 2");
		Assert.Contains(",毒雾里有东西在动。", run("press 显示数据"));
		run("type 0 9");
		// An unknown id shows no story text.
		Assert.DoesNotContain("毒雾", run("press 显示数据"));
		xmlSave story = Frame.scene[0].GetComponent<xmlSave>();
		string path = Application.dataPath + "/gamestory.xml", text = File.ReadAllText(path);
		story.CreateXml("gamestory.xml");
		// CreateXml leaves an existing file unchanged, but writes a new one when the file is
		// missing.
		Assert.Equal(text, File.ReadAllText(path));
		File.Delete(Application.dataPath + "/sample.xml");
		story.CreateXml("sample.xml");
		Assert.Equal(",sdsfgsg", story.ReadXml("sample.xml", "1"));
	}
}
