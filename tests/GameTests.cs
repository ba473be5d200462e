using System.Linq;
using UnityEngine;
using Xunit;

// The scene that play builds is one static world: these tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
	static map m { get { return map.map_instance; } }
	static playerMove p { get { return playerMove.instan; } }
	static UiManager ui { get { return UiManager.UiManager_instance; } }
	static string run(string line) { return Program.run(line); }

	// A new game on a level cleared to its floor and wall ring, the player in the middle (cell
	// 31), invulnerable for 9 turns so that the turns spent can be counted.
	static void start() {
		PlayerPrefs.DeleteAll();
		Program.build("game");
		run("press begin");
		foreach (GameObject g in Frame.scene.Where(g => g.transform.parent != null && g.transform.parent.gameObject.name == "level").ToList()) {
			int id = m.get_id_by_position(g.transform.position);
			if (g.tag != "floor" && id % 9 > 0 && id % 9 < 8 && id / 9 > 0 && id / 9 < 6) Object.Destroy(g);
		}
		m.exit_id = -1;
		m.update_map_id_by_move(p.map_id, 31);
		p.player_init(31);
		p.unrivalled(9);
	}
	static int turns { get { return 9 - p.unrivalled_turn; } }

	// The cell reached from the player's by these faces.
	static int cell(params int[] faces) { return faces.Aggregate(p.map_id, (id, face) => m.get_map_id_by_face(id, face)); }

	static GameObject place(GameObject prefab, int id, bool stands = true) {
		GameObject g = m.put(prefab, id);
		if (stands) m.stand_obj[id] = g;
		return g;
	}
	static Enemy enemy(int id) { return place(m.enemy, id).GetComponent<Enemy>(); }
	// Bumping a thing below the player spends a turn without moving.
	static void wait() {
		if (m.stand_obj[cell(3)] == null) place(m.push_thing, cell(3));
		run("click 3");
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
		Input.click(Camera.main.WorldToScreenPoint(p.transform.position + P_moveObj.facepoint(3) * 20));
		run("");
		Assert.Equal(up, p.map_id);
		Assert.Equal(1, turns);
	}
}
