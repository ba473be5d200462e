/*
 * Base for the player's skills. attack_range fills face_select with one target position per face,
 * or (-1,-1,-1) for none, and playerMove.attack_range turns those into markers. skill_release and
 * skill_times_add are overridden by each skill.
 */
using UnityEngine;

public class skill_obj : MonoBehaviour {

	public LayerMask blockinglayer_attack;

	//技能范围检测长度
	public int attack_len;
	//技能数量
	public int times;

	//技能sprite
	public Sprite img_sprite;

	//技能id
	public int id;

	//技能音效
	public AudioClip clip;

	//数据存储方式
	// if (string != none) -> movObj.transform.tag;
	public string tag = "none";

	//技能范围
	public Vector3[] face_select = new Vector3[6];


	//相关信息
	public virtual string skill_description(){
		return "none";
	}

	public void init(){
		times = 0;
	}

	protected void audio_play(){
		playerMove.instance.audio.clip = clip;
		playerMove.instance.audio.Play ();
	}

	/// <summary>
	/// Fills every face with the no-target sentinel before a range check.
	/// </summary>
	public void face_select_init(){
		for (int i = 0; i < face_select.Length; i++) {
			face_select [i] = new Vector3 (-1, -1, -1);
		}
	}

	//释放技能
	public virtual void skill_release(Vector2 position,int face,Vector3 player_position){
		
	}

	//增加技能数量
	public virtual bool skill_times_add(){
		return false;
	}

	/// <summary>
	/// Default range check: with tag "none" a face is valid only when its path is empty, and its
	/// target is the cell attack_len away; otherwise the first hit must carry tag, and dead Enemies
	/// are skipped.
	/// </summary>
	public virtual void attack_range(){
		face_select_init ();
		for (int i = 0; i <= 5; i++) {
			RaycastHit2D hit = playerMove.instance.get_gameobject_by_line(attack_len,blockinglayer_attack,i);
			Vector2 end = playerMove.instance.get_pos_by_face_and_len(i,attack_len);
			Vector3 pos = new Vector3 (-1, -1, -1);

			if (tag == "none") {
				if (hit.transform == null) {
					pos = end;
				} else {
					continue;
				}
			} else if (hit.transform != null) {
				if (hit.transform.tag == tag) {
					if (tag == "Enemy") {
						if (hit.transform.GetComponent<Enemy> ().is_die) {
							continue;
						}
					}
					pos = hit.transform.position;
				} else {
					continue;
				}
			}
			face_select[i] = pos;
		}
	}

}
