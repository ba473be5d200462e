// The host's part, done here in place of the Unity editor and player: builds the chosen scene as
// the editor would have, runs its frames, turns typed lines into clicks and button presses, and
// prints what the screen shows.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
	/// <summary>
	/// Layer numbers for the prefabs; the masks below are built from them, such as 1 &lt;&lt; EXIT.
	/// </summary>
	const int FLOOR = 8, WALL = 9, EXIT = 10, THING = 11, ENEMY = 12, PICKUP = 13;
	// Each button of the scene: its object, and the handler its OnClick list names.
	static Dictionary<string, (GameObject obj, MonoBehaviour target)> buttons = new Dictionary<string, (GameObject, MonoBehaviour)>();
	/// <summary>
	/// Set by build_game and read by covered and screen; only the game scene registers buttons or
	/// draws the grid, so those are the only calls that use them.
	/// </summary>
	static UiManager ui;
	static Image bullet_num;
	static GameObject box;
	/// <summary>
	/// Shared sprite for empty slots and images, so an empty cell prints as [-].
	/// </summary>
	static Sprite blank = sprite("-");

	public static void Main(string[] args) {
		// A first argument of s1, s2 or story picks that scene; anything else, or no argument,
		// builds the game.
		build(args.Length > 0 ? args[0] : "game");
		System.Console.WriteLine(run(""));
		string line;
		while ((line = System.Console.ReadLine()) != null)
			System.Console.WriteLine(run(line));
	}

	// One typed line (click F, press NAME, type N TEXT), then frames until things settle.
	public static string run(string line) {
		// Splitting into at most three parts keeps the spaces in the text of "type N TEXT".
		string[] words = line.Split(' ', 3);
		// Clicks one cell from the player toward face F, turned into pixels by the camera. For
		// example, with the player at the origin, face 1 gives (0.866, 0.5), which becomes the
		// screen point (186.6, 150).
		if (words[0] == "click")
			Input.click(Camera.main.WorldToScreenPoint(playerMove.instance.transform.position + P_moveObj.facepoint(int.Parse(words[1]))));
		else if (words[0] == "type")
			GUILayout.typed[int.Parse(words[1])] = words.Length > 2 ? words[2] : "";
		else if (words[0] == "press" && buttons.Count == 0)
			GUILayout.pressed = line.Substring(6);
		else if (words[0] == "press" && !buttons.ContainsKey(words[1]))
			return "no button " + words[1];
		else if (words[0] == "press") {
			(GameObject obj, MonoBehaviour target) = buttons[words[1]];
			// A button that is inactive itself or through a parent, or that the home picture
			// covers, cannot be pressed.
			if (!obj.activeInHierarchy || covered(obj))
				return words[1] + " is not shown";
			// The button's name is also the name of the public method that is called on its
			// target, with no arguments.
			target.GetType().GetMethod(words[1]).Invoke(target, null);
		}
		// A hundred frames is two seconds of game time, long enough for the enemy turn's wait and
		// the five-frame steps after it to finish. A scene asked for by LoadLevel is built between
		// frames.
		for (int i = 0; i < 100; i++) {
			Frame.step();
			if (Application.level != null) {
				build(Application.level);
				Application.level = null;
			}
		}
		// GUILayout.screen holds what OnGUI wrote in the last frame; if nothing was written, the
		// game grid is drawn instead.
		return GUILayout.screen.Length > 0 ? GUILayout.screen.ToString() : screen();
	}

	// The home picture covers every button but its own.
	static bool covered(GameObject obj) {
		// Walks up the parents, so a button anywhere under the home picture counts as its own and
		// is never covered.
		for (Transform t = obj.transform; t != null; t = t.parent)
			if (t == ui.begin_img1.transform) return false;
		return ui.begin_img1.activeSelf;
	}

	public static void build(string scene) {
		// Old objects, coroutines and button handlers all go, so no press can reach the previous
		// scene.
		Frame.clear();
		buttons.Clear();
		if (scene == "s1") new GameObject("s1").AddComponent<Scene1Script>();
		else if (scene == "s2") new GameObject("s2").AddComponent<Scene2Script>();
		else if (scene == "story") new GameObject("story").AddComponent<xmlSave>();
		else build_game();
		// The scene's first frame starts it before any input.
		Frame.step();
	}

	static Sprite sprite(string name) { return new Sprite { name = name }; }

	static GameObject obj(string name, string tag = "Untagged", GameObject parent = null, int layer = 0) {
		GameObject g = new GameObject(name) { tag = tag, layer = layer };
		if (parent != null) g.transform.parent = parent.transform;
		return g;
	}

	// A prefab: kept out of the scene, with a collider.
	static GameObject prefab(string name, int layer, bool trigger = false) {
		// The tag copies the name, so that copies made from the prefab can be found in the
		// screen's tile table, which is keyed by tag.
		GameObject g = obj(name, name, null, layer);
		// Taken out of the scene, the prefab gets no Start, Update or trigger, and the components
		// added to it next are not woken; only its copies wake, when Instantiate makes them.
		Frame.scene.Remove(g);
		g.AddComponent<Collider2D>().isTrigger = trigger;
		return g;
	}

	static Image image(string name, GameObject parent = null, string tag = "Untagged") {
		Image i = obj(name, tag, parent).AddComponent<Image>();
		i.sprite = blank;
		return i;
	}

	static GameObject button(string name, MonoBehaviour target, GameObject parent = null) {
		GameObject g = obj(name, "Untagged", parent);
		// Registered by name, so that "press NAME" in run can find the object and its handler.
		buttons[name] = (g, target);
		return g;
	}

	static T skill<T>(GameObject player, int id, string name, int attack_len, string tag, int layers) where T : skill_obj, new() {
		T s = player.AddComponent<T>();
		s.id = id;
		s.img_sprite = sprite(name);
		s.attack_len = attack_len;
		s.tag = tag;
		s.blockinglayer_attack = layers;
		return s;
	}

	static void build_game() {
		// Walls, pushable things and enemies: 512 + 2048 + 4096 = 6656.
		int blocking = 1 << WALL | 1 << THING | 1 << ENEMY;
		// The point marker is a UI element: its position is on the screen.
		obj("point", "point");
		bullet_num = image("Bullet_num", null, "UI_Bullet_num");
		box = obj("box", "UI_Box");

		GameObject player = obj("player", "Player");
		// The player's collider is a trigger, so it meets pick-ups, whose colliders are not, and
		// any overlap can send it a trigger message.
		player.AddComponent<Collider2D>().isTrigger = true;
		player.AddComponent<SpriteRenderer>().sprite = sprite("player");
		player.AddComponent<AudioSource>();
		playerMove move = player.AddComponent<playerMove>();
		move.blockinglayer = blocking;
		move.blockinglayer_push = blocking;
		move.blockinglayer_thing = 1 << PICKUP;
		move.Exit = 1 << EXIT;
		move.Eye_obj = prefab("eye", 0);
		GameObject shot = prefab("bullet", 0, true);
		shot.AddComponent<Bullet>();
		GameObject fire = prefab("fire", 0, true);
		fire.AddComponent<Trigger_die_enemy>();
		player.AddComponent<SKILL_manager>().skill_list = new skill_obj[] {
			skill<skill_gun>(player, 0, "gun", 4, "Enemy", blocking),
			skill<skill_boom>(player, 1, "fire_trap", 1, "none", blocking),
			skill<skill_push>(player, 2, "push", 1, "none", blocking),
			skill<skill_door>(player, 3, "door", 2, "none", blocking | 1 << FLOOR),
			skill<skill_stealth>(player, 4, "stealth", 0, "none", 0),
			skill<skill_dispoisoning>(player, 5, "cure", 0, "none", 0),
			skill<skill_unrivalled>(player, 6, "unrivalled", 0, "none", 0),
		};
		// The shot and fire prefabs are set only after the list is built, through GetComponent, on
		// the same components that skill added.
		player.GetComponent<skill_gun>().Instantiate_obj = shot;
		player.GetComponent<skill_boom>().Instantiate_obj = fire;

		map m = obj("map").AddComponent<map>();
		m.floor = prefab("floor", FLOOR);
		m.wall = prefab("wall", WALL);
		m.exit = prefab("exit", EXIT);
		m.push_thing = prefab("can_push_thing", THING);
		m.push_thing.AddComponent<movObj>();
		m.enemy = prefab("Enemy", ENEMY);
		// Enemies start out unpushable.
		m.enemy.AddComponent<Enemy>().is_can_be_push = false;
		m.resource = new[] { "resource_bullet", "resource_boom", "resource_box", "resource_dis_poisoning", "resource_unrivalled" }.Select(name => {
			GameObject g = prefab(name, PICKUP);
			g.AddComponent<SpriteRenderer>().sprite = sprite(name);
			return g;
		}).ToArray();

		GameManage game = obj("GameManage").AddComponent<GameManage>();
		SKILL_fun fun = obj("SKILL_fun").AddComponent<SKILL_fun>();
		ui = obj("UiManager").AddComponent<UiManager>();
		// The chained assignment gives all three kinds of empty slot the same blank sprite.
		ui.box_space_sprite_deult = ui.OF_skill_space_sprite_deult = ui.reward_space_sprite_deult = blank;
		ui.bag_open_sprite = sprite("open");
		ui.bag_close_sprite = sprite("shut");
		// Eight power sprites named 0 to 7 and ten digit sprites named 0 to 9, so the screen
		// prints the number as the sprite's name.
		ui.Bullet_num_image = Enumerable.Range(0, 8).Select(i => sprite(i.ToString())).ToArray();
		ui.UI_num = Enumerable.Range(0, 10).Select(i => sprite(i.ToString())).ToArray();
		ui.UI_state_sprite = new[] { sprite("poison"), sprite("unrivalled") };
		ui.UI_state = new[] { image("poison"), image("unrivalled") };
		ui.UI_state_turn = new[] { image("poison_turn"), image("unrivalled_turn") };
		ui.bag_ui = image("bag");
		ui.thing_box_UI = image("thing_box");
		ui.begin_img1 = obj("begin_img1");
		// Begin and continue sit under the home picture, so they show with it and it does not
		// cover them.
		ui.begin = button("begin", game, ui.begin_img1);
		ui.UI_continue = button("UI_continue", game, ui.begin_img1);
		ui.rebegin = button("rebegin", game);
		ui.overgame_text = obj("overgame_text");
		ui.next_img = obj("next_img");
		ui.suc_img = obj("suc_img");
		ui.UI_note = obj("UI_note", "Untagged", ui.begin_img1);
		button("show_note", ui, ui.begin_img1);
		button("dis_show_note", ui, ui.UI_note);
		foreach (string name in new[] { "FireSkill", "PushSkill", "DoorSkill", "BOX_open", "get_thing" })
			button(name, fun);
		button("BOX_close", fun, box);
		// Builds four bag slots (Box_space1 to 4), three quick slots (OF_skill_apace1 to 3) and
		// two reward slots under next_img, each reward slot with a text child for its description.
		for (int i = 0; i < 4; i++) {
			ui.skill_space[i] = button("Box_space" + (i + 1), fun, box).AddComponent<Image>();
			if (i < 3) ui.OF_skill_space[i] = button("OF_skill_apace" + (i + 1), fun).AddComponent<Image>();
			if (i < 2) {
				ui.reward_space[i] = button("reward_sec" + (i + 1), fun, ui.next_img).AddComponent<Image>();
				ui.reward_description[i] = obj("description", "Untagged", ui.reward_space[i].gameObject).AddComponent<Text>();
			}
		}
	}

	/// <summary>
	/// Each image's sprite name in brackets; a missing sprite prints as [].
	/// </summary>
	static string cells(Image[] images) { return string.Concat(images.Select(i => "[" + i.sprite?.name + "]")); }

	// The grid, drawn as a honeycomb (odd columns half a row higher), then the UI.
	static string screen() {
		StringBuilder text = new StringBuilder();
		map m = map.map_instance;
		// While the home picture is up, only the shown line is printed.
		if (!ui.begin_img1.activeSelf) {
			// When several things share a cell, the one later in this string wins; for example,
			// the player beats the floor and a dead enemy beats a pushable thing.
			const string order = ".#>bf?cu^OxEWD@*";
			Dictionary<string, char> tiles = new Dictionary<string, char> {
				["floor"] = '.', ["wall"] = '#', ["exit"] = '>', ["resource_bullet"] = 'b', ["resource_boom"] = 'f',
				["resource_box"] = '?', ["resource_dis_poisoning"] = 'c', ["resource_unrivalled"] = 'u', ["fire"] = '^',
				["can_push_thing"] = 'O', ["die_enemy"] = 'x', ["Enemy"] = 'E', ["Player"] = '@', ["eye"] = '*' };
			// Two text rows and two characters for each cell; a 9 by 7 map gives 14 rows of 18
			// spaces.
			char[][] rows = Enumerable.Range(0, 2 * m.map_H).Select(r => new string(' ', 2 * m.map_W).ToCharArray()).ToArray();
			foreach (GameObject g in Frame.scene) {
				int id = m.get_id_by_position(g.transform.position);
				// Objects with tags missing from the table, and objects off the grid (id -1), are
				// left out.
				if (!tiles.TryGetValue(g.tag, out char c) || id < 0) continue;
				Enemy e = g.GetComponent<Enemy>();
				// A live enemy shows D on danger, W on warn, and E otherwise.
				if (c == 'E' && (e.warn || e.danger)) c = e.danger ? 'D' : 'W';
				int x = id % m.map_W, y = id / m.map_W;
				// The top map row prints first, and an odd column sits one text row higher. On a
				// map 7 high, cell (0, 0) goes to text row 13 and cell (1, 0) to row 12.
				char[] row = rows[2 * (m.map_H - 1 - y) + 1 - x % 2];
				// A space is not in the order string, so its index of -1 lets any tile replace it.
				if (order.IndexOf(c) > order.IndexOf(row[2 * x])) row[2 * x] = c;
			}
			foreach (char[] row in rows) text.AppendLine(new string(row).TrimEnd());
			text.AppendLine("power " + bullet_num.sprite.name + "  bag " + cells(ui.skill_space) + " " + ui.bag_ui.sprite.name + "  quick " + cells(ui.OF_skill_space)
				+ "  aim " + SKILL_manager.skill_instance.select_id);
			text.AppendLine("state " + cells(ui.UI_state) + cells(ui.UI_state_turn) + "  thing " + ui.thing_box_UI.sprite.name
				+ (playerMove.instance.player_sprite.color.a < 1 ? "  half transparent" : ""));
			if (ui.next_img.activeSelf)
				text.AppendLine("reward " + cells(ui.reward_space) + " " + ui.reward_description[0].text + " / " + ui.reward_description[1].text);
		}
		// Panels are listed by name only while they are active through their parents.
		GameObject[] panels = { ui.begin_img1, ui.begin, ui.UI_continue, ui.rebegin, ui.overgame_text, ui.next_img, ui.suc_img, ui.UI_note, box };
		text.Append("shown: " + string.Join(" ", panels.Where(p => p.activeInHierarchy).Select(p => p.name)));
		return text.ToString();
	}
}
