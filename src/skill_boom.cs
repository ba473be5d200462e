/*
 * Scroll skill whose use count grows when the UI finds room, and which spawns a prefab at the
 * chosen cell when released.
 */
using UnityEngine;

public class skill_boom : skill_obj {
	public GameObject Instantiate_obj;

	public override string skill_description(){
		return "火焰阵卷轴";
	}

	public override bool skill_times_add(){
		// The count goes up only if box_spacing accepts this skill's entry in skill_list.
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
		// The spawned object is parented under SKILL_manager's manager_skill_obj.
		GameObject obj = Instantiate (Instantiate_obj, position, Quaternion.identity);
		obj.transform.parent  = SKILL_manager.skill_instance.manager_skill_obj;
	}
}
