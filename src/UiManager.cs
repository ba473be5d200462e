/*
 * Drives the game UI: four bag slots, three quick-skill slots, two reward slots, two status icons
 * with turn counters, the bullet image, the item box and the menu screens. Each slot group pairs
 * an Image array showing sprites with an int array of skill ids. Bag and quick slots use -1 for
 * empty. SKILL_fun reads these id arrays when buttons are pressed. UI_data_save writes the bag ids
 * to PlayerPrefs, and UI_data_load puts them back through box_spacing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UiManager : MonoBehaviour
{

    /// <summary>
    /// skill_space[i] shows the sprite for space_skill_num[i]. Both arrays are written together and
    /// must both have four entries.
    /// </summary>
    public Image[] skill_space = new Image[4];
    public int[] space_skill_num = new int[4];
    public Image[] OF_skill_space = new Image[3];
    public int[] space_OF_skill_num = new int[3];//此技能界面显示
    public Image[] reward_space = new Image[2];
    public Text[] reward_description = new Text[2];
    public int[] reward_space_num = new int[2];
    public Image[] UI_state = new Image[2];
    public bool[] UI_state_flag = new bool[2];
    public Sprite[] UI_state_sprite = new Sprite[2];
    public Image[] UI_state_turn = new Image[2];
    public Sprite[] UI_num = new Sprite[10];
    public Sprite[] Bullet_num_image;
    private Image Bullet_num_UI;
    private GameObject box_UI;

    public Sprite box_space_sprite_deult;
    public bool Box_is_open;
    public int box_space_use=0;

    public GameObject overgame_text,
    rebegin,
    begin,
    UI_continue,
    begin_img1,
    next_img,
    suc_img,
    UI_note;
    public Image bag_ui;
    public Sprite OF_skill_space_sprite_deult;
    public int OF_skil_space_use=0;
    public Sprite reward_space_sprite_deult;
    public Sprite bag_open_sprite,bag_close_sprite;
    public int reward_space_use=0;
    public Image thing_box_UI;
    public GameObject thing_obj;
    public string thing_obj_tag;
    //实现ui
    public static UiManager UiManager_instance = null;
    void Awake()
    {
        //实现单利；
        if (UiManager_instance == null)
        {
            UiManager_instance = this;
        }
        else if (UiManager_instance != this)
        {
            Destroy(gameObject);
        }
        Get_UI();
    }

    private void Get_UI()
    {
        // FindGameObjectWithTag skips inactive objects, so both tagged objects must be active when
        // Awake runs.
        Bullet_num_UI = GameObject.FindGameObjectWithTag("UI_Bullet_num").GetComponent<Image>();
        box_UI = GameObject.FindGameObjectWithTag("UI_Box");
    }

    public void UI_game_begin_init()
    {
        begin.SetActive(false);
        begin_img1.SetActive(false);
        rebegin.SetActive(false);
        overgame_text.SetActive(false);
        next_img.SetActive(false);
        suc_img.SetActive(false);
        UI_continue.SetActive(false);
        UI_note.SetActive(false);
    }
    public void UI_Home_init(){
        begin_img1.SetActive(true);
        begin.SetActive(true);
        rebegin.SetActive(false);
        overgame_text.SetActive(false);
        next_img.SetActive(false);
        suc_img.SetActive(false);
        UI_note.SetActive(false);
        // PlayerPrefs.GetInt returns 0 for a missing key, so the continue button appears only once
        // a level above 0 has been saved.
        int level=PlayerPrefs.GetInt("lever_save");
        if(level>0){
            UI_continue.SetActive(true);
        }else{
            UI_continue.SetActive(false);
        }
        Init();
    }
    /// <summary>
    /// Must be run through StartCoroutine. It shows the restart button and the game-over text after
    /// half a second.
    /// </summary>
    public IEnumerator UI_Pause(){
        yield return new WaitForSeconds(0.5f);
        rebegin.SetActive(true);
        overgame_text.SetActive(true);
    }

    //游戏初始化的时候
    public void Init(){
        Bullet_num_UI.sprite=Bullet_num_image[0];
        // Setting Box_is_open to true first means the toggle below always ends with the bag closed
        // and the closed sprite shown.
        Box_is_open = true;
        Box_open_or_close();
        clear_box();
        box_space_use=0;
        disShow_state(0);
        disShow_state(1);
    }

    public void next_show(){
        next_img.SetActive(true);
    }
    public void next_del(){
        next_img.SetActive(false);
    }

    public void suc_show(){
        suc_img.SetActive(true);
        rebegin.SetActive(true);
    }

    public void set_Bullet_num_image(int num){
        // Only 0 to 7 are accepted, so Bullet_num_image needs at least eight sprites. Any other
        // count leaves the current image in place.
        if(num>7||num<0){
            return;
        }
        Bullet_num_UI.sprite = Bullet_num_image[num];
    }

    /// <summary>
    /// Example: when Box_is_open is false, the panel appears with the open sprite and the flag
    /// becomes true.
    /// </summary>
    public void Box_open_or_close(){
        if (Box_is_open==false){
            bag_ui.sprite=bag_open_sprite;
            box_UI.SetActive(true);
        }else{
            bag_ui.sprite=bag_close_sprite;
            box_UI.SetActive(false);
        }
        Box_is_open = !Box_is_open;
    }
    ///背包
    public bool box_spacing(skill_obj skill){        
        //填背包
        for (int i = 0; i < space_skill_num.Length; i++){
            // Fills the first slot holding -1. For example, ids [3,-1,-1,-1] put the new skill in
            // slot 1. Returns false and stores nothing when all four slots are taken.
            if (space_skill_num[i] == -1){
                //显示
                skill_space[i].sprite = skill.img_sprite;
                //储存
                space_skill_num[i] = skill.id;
                return true;
            }
        }
        return false;
    }
    private void clear_box()
    {
        // The loop runs by skill_space.Length but also writes space_skill_num, so it relies on
        // both arrays having the same length.
        for (int i = 0; i < skill_space.Length; i++)
        {
            skill_space[i].sprite = box_space_sprite_deult;
            space_skill_num[i] = -1;
        }
    }

    public void box_space_clear(int i){
        skill_space[i].sprite = box_space_sprite_deult;
        space_skill_num[i] = -1;
    }
    public bool OF_skill_spacing(int skill_id, int space_id){
        // Only space_id is range-checked. skill_id indexes skill_list as given, and the value
        // stored is that skill's id field.
        if(space_id >= space_OF_skill_num.Length || space_id < 0){
            return false;
        }
        //显示
        OF_skill_space[space_id].sprite = SKILL_manager.skill_instance.skill_list[skill_id].img_sprite;
        //储存
        space_OF_skill_num[space_id] = SKILL_manager.skill_instance.skill_list[skill_id].id;
        return true;
    }
    //i代表第几个格子
    public void OF_skill_space_clear(int i){
        OF_skill_space[i].sprite = OF_skill_space_sprite_deult;
        space_OF_skill_num[i] = -1;
    }
    public bool reward_spacing(int skill_id, int space_id){
        if(space_id >= reward_space_num.Length || space_id < 0){
            return false;
        }
        //显示
        reward_space[space_id].sprite = SKILL_manager.skill_instance.skill_list[skill_id].img_sprite;
        //储存
        reward_space_num[space_id] = SKILL_manager.skill_instance.skill_list[skill_id].id;
        reward_description[space_id].text = SKILL_manager.skill_instance.skill_list[skill_id].skill_description();
        return true;
    }

    //显示状态
    public void show_state(int num,int turn){
        // A turn of 0 or less clears the icon. Otherwise num picks the state sprite and
        // UI_num[turn] shows the count, so turn must be 1 to 9 to fit the ten digit sprites.
        if(turn <= 0){
            disShow_state(num);
            return;
        }
        //显示state
        UI_state[num].sprite = UI_state_sprite[num];
        //显示数字
        UI_state_turn[num].sprite = UI_num[turn];
    }


    public void state_turn_update(int num,int turn){
        // Updates only the counter and does not clear at 0, so a turn of 0 shows UI_num[0].
        UI_state_turn[num].sprite = UI_num[turn];
    }


    public void disShow_state(int num){
        // The bag's empty-slot sprite also serves as the blank for status icons.
        UI_state[num].sprite = box_space_sprite_deult;
        UI_state_turn[num].sprite = box_space_sprite_deult;
    }

    //物品的显示
    public void show_thing(RaycastHit2D thing_gameobj)
    {
        // A RaycastHit2D with no collider has a null transform, and that case clears the item box.
        // Any object that is hit must have a SpriteRenderer.
        if (thing_gameobj.transform != null){
            //显示
            thing_box_UI.sprite = thing_gameobj.transform.GetComponent<SpriteRenderer>().sprite;
            thing_obj = thing_gameobj.transform.gameObject;
            thing_obj_tag = thing_gameobj.transform.tag;
        }
        else{
            thing_box_UI.sprite = box_space_sprite_deult;
            thing_obj = null;
            thing_obj_tag = string.Empty;
        }
    }

    public void UI_data_save(){
        //save
        PlayerPrefs.SetInt("space1_save",space_skill_num[0]);
        PlayerPrefs.SetInt("space2_save",space_skill_num[1]);
        PlayerPrefs.SetInt("space3_save",space_skill_num[2]);
        PlayerPrefs.SetInt("space4_save",space_skill_num[3]);
    }

    public void UI_data_load(){
        //load
        int[] space_num={
            PlayerPrefs.GetInt("space1_save"),
            PlayerPrefs.GetInt("space2_save"),
            PlayerPrefs.GetInt("space3_save"),
            PlayerPrefs.GetInt("space4_save"),
        };
        for (int i = 0; i < space_num.Length; i++)
        {
            // Empty slots (-1) are skipped, but a key that was never saved reads as 0 and loads
            // skill 0. box_spacing fills the first free slots, so saved [-1,4,-1,2] loads into
            // slots 0 and 1, and loading into a bag that is not empty appends.
            if(space_num[i] > -1){
                box_spacing(SKILL_manager.skill_instance.skill_list[space_num[i]]);
            }
        }
    }

    public void show_note(){
        UI_note.SetActive(true);
    }
    public void dis_show_note(){
        UI_note.SetActive(false);
    }
}
