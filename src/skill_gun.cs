/*
 * Ranged skill backed by the player's power: pickups add a bullet up to 7, and each shot spends
 * one and fires a Bullet toward the chosen cell.
 */
using UnityEngine;

public class skill_gun : skill_obj {

	public GameObject Instantiate_obj;
	
	//拾取子弹
	public bool get_bullet(){
		times = playerMove.instance.power;
		// At 7 bullets the pickup is refused and returns false.
		if (times < 7) {
			times ++;
			UiManager.UiManager_instance.set_Bullet_num_image (times);
			playerMove.instance.power = times;
			return true;
		}
		return false;
	}

	public override bool skill_times_add(){
		return get_bullet ();
	}

	public override void skill_release(Vector2 position,int face,Vector3 player_position){
		times = playerMove.instance.power;
		// With no bullets nothing happens and the turn is not ended.
		if (times <= 0) {
			Debug.Log ("gun without bullet");
			return;
		}
		Debug.Log ("gun");
		times --;
		UiManager.UiManager_instance.set_Bullet_num_image (times);
		playerMove.instance.power = times;
		playerMove.instance.audio.clip = clip;
		playerMove.instance.audio.Play ();
		// The six faces are 60 degrees apart: face 0 gives 90°, face 1 gives 30° and face 3 gives
		// -90°.
		GameObject obj = Instantiate (Instantiate_obj, player_position, Quaternion.Euler(new Vector3(0,0,-60 * face + 90)));
		obj.GetComponent<Bullet> ().Move(position);
		playerMove.instance.end_of_round ();
	}
}
