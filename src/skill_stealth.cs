/*
 * Scroll skill: each release spends one use and hides the player for 3 turns.
 */
using UnityEngine;

public class skill_stealth : skill_obj {

	public override string skill_description(){
		return "隐身卷轴，有效回合3";
	}

	public override bool skill_times_add(){
		// Counting a pickup depends on box_spacing accepting this skill's slot.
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
		playerMove.instance.stealth (3);
	}

}
