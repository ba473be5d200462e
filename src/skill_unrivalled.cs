/*
 * Scroll skill: each release spends one use and grants 3 unrivalled turns.
 */
using UnityEngine;

public class skill_unrivalled : skill_obj {
	public override string skill_description(){
		return "无敌卷轴，进入无敌状态";
	}

	public override bool skill_times_add(){
		// The use count rises only when box_spacing accepts this skill's slot in skill_list.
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
		playerMove.instance.unrivalled (3);
	}

}
