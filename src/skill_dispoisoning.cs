/*
 * Potion skill: each release spends one use, plays its clip and clears the player's poison and its
 * UI indicator.
 */
using UnityEngine;

public class skill_dispoisoning : skill_obj {

	public override string skill_description(){
		return "解毒药水，解除中毒状态";
	}

	public override bool skill_times_add(){
		// A pickup counts only if box_spacing accepts this skill's slot.
		if (UiManager.UiManager_instance.box_spacing(SKILL_manager.skill_instance.skill_list[id])) {
			times ++;
			return true;
		}
		return false;
	}

	public override void skill_release(Vector2 position,int face,Vector3 player_position){
		times --;
		playerMove.instance.audio.clip = clip;
		playerMove.instance.audio.Play ();
		playerMove.instance.dis_poisoning ();
	}
}
