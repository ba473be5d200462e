/*
 * Handles the button presses for skills, the bag, rewards and picked-up items. Each handler reads
 * a skill id from one of UiManager's slot arrays and passes it to the player's SKILL_manager.
 * Quick-skill buttons pass slot -1, so releasing the skill clears no bag slot. Bag buttons pass
 * their own slot index, and they close the bag only when that slot held an id. Opening or closing
 * the bag also flips GameManage.instance.pause, so the two stay in step. get_thing acts on the
 * object and tag that UiManager.show_thing last stored.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SKILL_fun : MonoBehaviour
{
    private GameObject player;
    /// <summary>
    /// Finds the Player-tagged object once. Every skill handler below calls
    /// GetComponent&lt;SKILL_manager&gt; on it.
    /// </summary>
    void Awake(){
        player = GameObject.FindGameObjectWithTag("Player");  
    }

    /// <summary>
    /// 规定完成条件，如果不符合，则不启动技能
    /// </summary>
    public void OF_skill_apace1()
    {
        int skill_id=UiManager.UiManager_instance.space_OF_skill_num[0];
        // UiManager clears slots to -1, so an empty quick slot does nothing here.
        if(skill_id>-1){
            player.GetComponent<SKILL_manager>().select_skill(skill_id, -1);
        }
    }
    public void OF_skill_apace2()
    {
        int skill_id=UiManager.UiManager_instance.space_OF_skill_num[1];
        if(skill_id>-1){
            player.GetComponent<SKILL_manager>().select_skill(skill_id, -1);
        }
    }
    public void OF_skill_apace3()
    {
        int skill_id=UiManager.UiManager_instance.space_OF_skill_num[2];
        if(skill_id>-1){
            player.GetComponent<SKILL_manager>().select_skill(skill_id, -1);
        }
    }
    public void FireSkill(){
        if (GameManage.instance.pause){
            return;
        }
        // Skill index 0 is fixed. select_skill also refuses while GameManage.instance.Stop is set.
        player.GetComponent<SKILL_manager>().select_skill(0, -1);
    }
    public void PushSkill(){
        if (GameManage.instance.pause){
            return;
        }
        player.GetComponent<SKILL_manager>().select_skill(2, -1);
    }
    public void DoorSkill(){
        if (GameManage.instance.pause){
            return;
        }
        player.GetComponent<SKILL_manager>().select_skill(3, -1);
    }

    public void BOX_open(){
        // If a skill is already selected, this press only cancels it and leaves the bag as it is.
        if (SKILL_manager.skill_instance.skill_select_not()){
            return;
        }
        UiManager.UiManager_instance.Box_open_or_close();
        // Opening the bag pauses the game and BOX_close flips the flag back. While the bag is
        // open, FireSkill, PushSkill and DoorSkill are ignored.
        GameManage.instance.pause=!GameManage.instance.pause;
    }

    public void BOX_close(){
        UiManager.UiManager_instance.Box_open_or_close();
        GameManage.instance.pause=!GameManage.instance.pause;
    }

    public void Box_space1(){
        int skill_id=UiManager.UiManager_instance.space_skill_num[0];
        if(skill_id>-1){
            // Passing slot 0 lets SKILL_manager.skill_enable clear this bag slot when the skill is
            // released. The select_skill result is not checked, so the bag closes even when the
            // call only cancelled an earlier selection.
            player.GetComponent<SKILL_manager>().select_skill(skill_id, 0);
        }else{
            // An empty slot leaves the bag open.
            return;
        }
        //关闭背包
        BOX_close();
    }

    public void Box_space2(){
        //只有玩家的回合
        if(!GameManage.instance.playerturn){
            return;
        }
        int skill_id=UiManager.UiManager_instance.space_skill_num[1];
        if(skill_id>-1){
            player.GetComponent<SKILL_manager>().select_skill(skill_id, 1);
        }else{
            return;
        }
        //关闭背包
        BOX_close();
    }
    public void Box_space3(){
        int skill_id=UiManager.UiManager_instance.space_skill_num[2];
        if(skill_id>-1){
            player.GetComponent<SKILL_manager>().select_skill(skill_id, 2);
        }else{
            return;
        }
        //关闭背包
        BOX_close();
    }
    public void Box_space4(){
        int skill_id=UiManager.UiManager_instance.space_skill_num[3];
        if(skill_id>-1){
            player.GetComponent<SKILL_manager>().select_skill(skill_id, 3);
        }else{
            return;
        }
        //关闭背包
        BOX_close();
    }
    //继续提升武力
    public void reward_sec1(){
        // reward_space_num holds the skill ids written by UiManager.reward_spacing. The chosen
        // skill gets skill_times_add, and then GameManage.instance.next() is called whatever that
        // returns.
        int skill_id=UiManager.UiManager_instance.reward_space_num[0];
        SKILL_manager.skill_instance.skill_list[skill_id].skill_times_add();
        GameManage.instance.next();
    }
    //转换武力
    public void reward_sec2(){
        int skill_id=UiManager.UiManager_instance.reward_space_num[1];
        SKILL_manager.skill_instance.skill_list[skill_id].skill_times_add();
        GameManage.instance.next();
    }

    public void get_thing(){
        bool enable=false;
        string obj_tag = UiManager.UiManager_instance.thing_obj_tag;
        // show_thing sets the tag to string.Empty when the raycast hit nothing, so no item is
        // under the player.
        if (obj_tag !=null && obj_tag != string.Empty)
        {
            switch (obj_tag)
            {
                // Each resource tag maps to a fixed skill_list index: bullet 0, boom 1,
                // dis_poisoning 5 and unrivalled 6. The item is used only when skill_times_add
                // returns true.
                case "resource_bullet":
                    if (SKILL_manager.skill_instance.skill_list[0].skill_times_add()){
                        playerMove.instance.get_thing();
                        enable = true;
                    }
                    break;
                case "resource_boom":
                    if (SKILL_manager.skill_instance.skill_list[1].skill_times_add()){
                        playerMove.instance.drink();
                        enable = true;
                    }
                    break;
                case "resource_box":
                    playerMove.instance.open_box();
                    // Integer Random.Range excludes its upper bound, so rand is 0, 1 or 2. A 2
                    // (one chance in three) calls poisoning(3), and a 0 or 1 generates a resource
                    // at the player's map_id. The box is used up either way.
                    int rand = Random.Range(0, 3);
                    if(rand >= 2){
                        playerMove.instance.poisoning(3);
                    }else{
                        map.map_instance.resource_generate(1,playerMove.instance.map_id);
                    }
                    enable = true;
                    break;
                case "resource_dis_poisoning":
                    if (SKILL_manager.skill_instance.skill_list[5].skill_times_add()){
                        playerMove.instance.get_thing();
                        enable = true;
                    }
                    break;
                case "resource_unrivalled":
                    if (SKILL_manager.skill_instance.skill_list[6].skill_times_add()){
                        playerMove.instance.get_thing();
                        enable = true;
                    }
                    break;
            }
        }
        // An unknown tag or a refused skill_times_add leaves enable false, so the object stays in
        // the scene.
        if (enable){
            Destroy(UiManager.UiManager_instance.thing_obj);
            playerMove.instance.check_thing();
        }
    }
}
