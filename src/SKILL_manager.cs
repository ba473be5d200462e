/*
 * Holds skill_list and tracks the selected skill, if any. select_skill shows the skill's range and
 * stores its id and bag slot. A later skill_enable releases it at a position and facing, clears
 * the bag slot if one was given, and resets the selection. Only one static skill_instance is kept,
 * and any extra instance destroys its own GameObject.
 */
using UnityEngine;

public class SKILL_manager : MonoBehaviour
{

    public Transform manager_skill_obj;
    public static SKILL_manager skill_instance = null;//指向自己可以时刻获取管理器
    public skill_obj[] skill_list;
    /// <summary>
    /// Bag slot of the selected skill, or -1 when the skill did not come from the bag. skill_enable
    /// reads it.
    /// </summary>
    private int box_space_num;
    /// <summary>
    /// -1 means no skill is selected.
    /// </summary>
    public int select_id = -1;
    void Awake()
    {

        //实现单利；
        if (skill_instance == null)
        {
            skill_instance = this;
        }
        else if (skill_instance != this)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
    }

    public void SKILL_init()
    {
        //清空摧毁技能目录
        if (manager_skill_obj != null)
        {
            Destroy(manager_skill_obj.gameObject);
        }
        //技能初始化
        for (int i = 0; i < skill_list.Length; i++)
        {
            skill_list[i].init();
        }
        //创建新技能目录
        manager_skill_obj = new GameObject("manager_skill_obj").transform;
    }

    /// <summary>
    /// 取消技能
    /// </summary>
    /// <returns></returns>
    public bool skill_select_not()
    {
        if (select_id != -1)
        {
            Deselect();
            playerMove.instance.Destroy_eyeView();
            return true;
        }
        return false;
    }

    public bool select_skill(int skill_id, int space_num)
    {
        if (GameManage.instance.Stop){
            return false;
        }
        // If a selection is already active, this call only cancels it and returns false, without
        // selecting the new skill.
        if ( select_id!=-1){
            Deselect();
            playerMove.instance.Destroy_eyeView();
            return false;
        }
        //判断数组越界
        if (skill_id >= skill_list.Length){
            return false;
        }
        Debug.Log(skill_id);
        skill_list[skill_id].attack_range();   //显示攻击范围
        // If this check fails, nothing is stored, although the skill's range has already been
        // shown.
        if(!playerMove.instance.attack_range(skill_list[skill_id].face_select)){ //显示身体前指示光标而且判断是不是合法
            return false;
        }
        box_space_num = space_num;
        select_id = skill_id;
        return true;
    }

    public void skill_enable(Vector2 position, int face)
    {
        if (box_space_num >= 0)
        {
            UiManager.UiManager_instance.box_space_clear(box_space_num);
        }
        // Reads select_id, so this must run only while a skill is selected.
        skill_list[select_id].skill_release(position, face, transform.position);
        Deselect();
    }

    public void Deselect()
    {
        select_id = -1;
    }

}
