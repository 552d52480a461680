/*
 * Runs the main menu screen: it tracks a navigation state (now, last and a back stack of
 * MainUIStatus values), shows and hides UI panels for that state, keeps the owned-ship button
 * tables in step with a saved list, and routes button clicks by name and state. Awake sets up
 * event handlers and fills the tables from the connected account or from the "ship_list" file;
 * add_ship and refresh then update both the file and the tables. Change(u) pushes the old state
 * and calls Change(), which shows the panels, ads and camera for the new state, and CloseOther
 * hides what does not belong; back pops the stack. LateUpdate waits until start_time reaches 1,
 * builds the first screen from scene parameters, then polls for bonus and offer prompts, turns
 * drag velocity into camera rotation and maps Escape to back. In low mode nearly all of this is
 * skipped and only the quit panel, ads and a few buttons work.
 */
using UnityEngine;
using System.Collections. Generic;
using System;
using Yx.Cs;
using KBEngine;
using Saber.Constant;
using Saber.Info;
using Mem.Data;
using Yx;
using Mem;
using yX.UI;
using System.Collections;
using Event = KBEngine.Event;


/// <summary>
/// Only one instance is kept: Awake stores the first in the static instance field and destroys the
/// component of any later copy. Input arrives through ButtonClick (named UI buttons), LateUpdate
/// (Escape and per-frame polling) and the KBEngine events registered in Awake.
/// </summary>
public class MainButton : UIButtonListenner {
	
    /// <summary>
    /// The order here fixes each ship's number, because init maps index i to i + 1: "ship_ca_01" is
    /// 1, "ship_dd_01" is 7, "ship_bb_01" is 12 and "ship_sp_01" is 16. That number goes into
    /// button names, is stored in environment.Ship and picks the model getShip loads from Resources
    /// "Ship_Show/&lt;num&gt;". Awake falls back to the first entry when no list is saved, and
    /// add_ship returns early for it.
    /// </summary>
    public static string[] ship_names  = new string[]{"ship_ca_01", "ship_ca_02" , "ship_ca_03", "ship_ca_04", "ship_ca_05", "ship_ca_06",
    "ship_dd_01", "ship_dd_02", "ship_dd_03", "ship_dd_04", "ship_dd_05",
    "ship_bb_01", "ship_bb_02", "ship_bb_03", "ship_bb_04", "ship_sp_01"};

    /// <summary>
    /// Back stack of earlier states: Change(u) pushes the state being left and back pops the last
    /// entry. It is created only on the full, non-low path of Awake.
    /// </summary>
    List<MainUIStatus> stack;
    /// <summary>
    /// While this object is active, ButtonClick and the Escape check in LateUpdate ignore input;
    /// the server calls below fire the "juhua" event with true just before they are made.
    /// </summary>
    public GameObject juhua;
    

	/// <summary>
	/// Current navigation state; Change() picks panels from it and most ButtonClick branches are
	/// chosen by it.
	/// </summary>
	public MainUIStatus now;

	/// <summary>
	/// State left by the last transition; Change() reads it to restore the main ship model after
	/// Shop_2.
	/// </summary>
	public MainUIStatus last;

	public GameObject video_reward_panel;

	public GameObject pvp_unlock_panel;

	public GameObject quit_panel;

	public GameObject loading_panel;

	public GameObject main_panel;

	public GameObject daily_panel;

	public GameObject shop_1_panel;

	public GameObject shop_2_panel;

	public GameObject settings_panel;

	public GameObject upgrade_panel;

	public GameObject statement_panel;

    public GameObject limited_panel;
	
    public GameObject slot_panel;
    
	public GameObject recharge_1_panel;
    
	public GameObject recharge_2_panel;
    
    public GameObject info_panel;

    public GameObject rank_panel;

    public GameObject others_info_panel;

    public GameObject rank_dialog_1;

    public GameObject rank_dialog_2;
    
    public GameObject register_panel;

    public GameObject level_panel;

    public GameObject rank_bonus_panel;

    public GameObject alone_panel;

    public GameObject level_choose_panel;

    public GameObject ship_info_panel;

	/// <summary>
	/// Taken from register_panel in Awake; receives the flag selection, name input and confirm
	/// clicks while now is Register.
	/// </summary>
	private NGUIFlagInfoPanel flag_info_panel;

    /// <summary>
    /// Shared instance from MyEnvironment.GetInstance, set in Awake; ship, level, currency, energy
    /// and prompt flags are all read and written through it.
    /// </summary>
    private MyEnvironment environment;
    
    /// <summary>
    /// Its Change is called at the end of every Change() and after the start delay, and its game
    /// object is switched on at the end of Awake.
    /// </summary>
    public NGUIResourcesTitle resource;

	/// <summary>
	/// LateUpdate rotates these euler angles from drag velocity; the Shop_2 and MainPage cases
	/// reset them to (0, 124, 0).
	/// </summary>
	public Transform cm;

	/// <summary>
	/// Latest drag delta from onDrag; LateUpdate turns it into rotation and decays it toward zero,
	/// and Change() zeroes it on every state change.
	/// </summary>
	public Vector3 velocity;

	/// <summary>
	/// Model of environment.Ship shown on the main screen; ShipChange swaps it and leaving Shop_2
	/// reactivates it.
	/// </summary>
	GameObject ship;
	/// <summary>
	/// Model shown in Shop_2, taken from the same getShip cache, so it can be the very object held
	/// in ship.
	/// </summary>
	GameObject shop_ship;
	/// <summary>
	/// Ship button tables: all owned ships, one per category (ca, dd, and bb together with sp), and
	/// an optional one on the level screen. Each sits under a parent object that PanelOn and
	/// PanelOff toggle.
	/// </summary>
	public UITable ship_list_all;
	public UITable ship_list_ca;
	public UITable ship_list_dd;
	public UITable ship_list_bb;
	public UITable level_ship_list;

	/// <summary>
	/// Template cloned for each ship button; Awake deactivates it so only the clones appear.
	/// </summary>
	public GameObject button;

	public PopText pop_text;

	/// <summary>
	/// Filter button currently selected. It wears the "guangxiao_all" sprite while the one it
	/// replaces is reset to "filter_all", and the suffix of its name (ca, all, bb, dd) tells
	/// on(main_panel) which table to show.
	/// </summary>
	public UIImageButton list_bu;
	/// <summary>
	/// Filter button that add_ship selects so the new ship is visible in the full list.
	/// </summary>
	public UIImageButton list_all_bu;

	/// <summary>
	/// Ship key to number, filled by init from ship_names. add_ship and refresh index it directly,
	/// so a key not in ship_names throws KeyNotFoundException.
	/// </summary>
	public Dictionary<string, int> chuans = new Dictionary<string, int>();

	public Color arrow;

	/// <summary>
	/// Set by the "shipinfo_quanjing" button in Shop_2. While true, back and any Shop_2 click only
	/// clear it and fire "move" instead of navigating.
	/// </summary>
	public bool quanjing;

	public gangkaichuan cc;

	/// <summary>
	/// Statement panel component fetched in Awake; LateUpdate hands it the battle result
	/// dictionary.
	/// </summary>
	private NGUIStatementPanel state;

	public static MainButton instance;

	/// <summary>
	/// Declared with new, so it hides the inherited name for code that holds a MainButton
	/// reference; reads through a Component reference still give the object's name.
	/// </summary>
	public new string name;

	public string password;

	/// <summary>
	/// Counts up in LateUpdate while below 1; the frame it reaches 1 hides loading_panel and builds
	/// the first screen from scene parameters.
	/// </summary>
	public float start_time;

	/// <summary>
	/// Seconds left before ads are shown after a result screen; while above 0, LateUpdate does
	/// nothing else and ButtonClick swallows clicks.
	/// </summary>
	private float wait_time;

	/// <summary>
	/// Called once from Awake. Dictionary.Add throws on a repeated key, so a second call on the
	/// same instance would fail.
	/// </summary>
	private void init() {
		for (int i = 0; i < ship_names.Length; i++) {
			chuans.Add(ship_names[i], i + 1);
		}
	}

	/// <summary>
	/// Handler of the "add_ship" event for one newly owned ship. It switches the filter to the full
	/// list, marks the ship owned, appends its key to the saved "ship_list", then clones the
	/// template into ship_list_all and chains further clones into level_ship_list and the matching
	/// category table.
	/// </summary>
	public void add_ship(string chuan) {
		// ship_names[0] is what Awake falls back to when nothing is saved, and nothing is done for
		// it here.
		if (chuan.Equals (ship_names [0])) {
			return;
		}
		// The old selection gets its plain sprite back and list_all_bu becomes the selection, so
		// the full list, where the new button lands first, is the one shown.
		list_bu.target.spriteName = list_bu.normalSprite = "filter_all";
		list_bu = list_all_bu;
		list_bu.normalSprite = "guangxiao_all";
		list_bu.target.spriteName = list_bu.normalSprite = "guangxiao_all";
        // Tables are swapped here only while the filter buttons are visible; otherwise
        // on(main_panel) applies the choice later from list_bu's name.
        if (list_bu.gameObject.active)
        {
            PanelOff(ship_list_ca.transform);
            PanelOn(ship_list_all.transform);
            PanelOff(ship_list_dd.transform);
            PanelOff(ship_list_bb.transform);
        }

        Singleton<FlurryLogger>.Instance.Ship_Purchase(chuan);

        GameObject add = GameObject.Instantiate (this.button) as GameObject;
        
		// The file holds comma-separated keys and null means nothing is saved yet. Example: a
		// saved "ship_ca_01" plus "ship_dd_02" is written back as "ship_ca_01,ship_dd_02".
		string str = FileUtils.getInstance ().ReadFile ("ship_list");
		ShipInfo ship_info = environment.getShip(chuan);
		// The ship record is saved only when its ownership flag actually changes.
		if (ship_info.have != 1) {
			ship_info.have = 1;
			ship_info.save();
		}
		if (str == null) {
			str = chuan;
		} else {
			str = str + "," + chuan;
		}
		FileUtils.getInstance ().WriteFile ("ship_list", str);

		// Button names carry the level and a two-digit ship number: level 3 of "ship_dd_02"
		// (number 8) gives "main_ship_3_08_button", level 2 of "ship_bb_01" (number 12) gives
		// "main_ship_2_12_button".
		int num = chuans [chuan];
		string num_str = "" + ship_info.level;
		if (num < 10) {
			num_str += "_0" + num;
		} else {
			num_str += num;
		}
		add.name = "main_ship_" + num_str+"_button";

        // The new ship becomes the selected one.
        environment.Ship = num;
		add.GetComponent<NGUIShipItem> ().num = num;
		add.transform.parent = ship_list_all.transform;

		add.transform.localPosition = Vector3.zero;
		ship_list_all.enabled = true;
		ship_list_all.repositionNow = true;
		// OnEnable is invoked by hand once num is set; refresh does the same for every button it
		// rebuilds.
		add.GetComponent<NGUIShipItem> ().OnEnable ();

		// Off the main page the new button is deactivated; on it, the table's own object is made
		// active.
		if (now != MainUIStatus.MainPage) {
			add.SetActiveRecursively (false);
		} else {
			add.transform.parent.gameObject.active = true;
		}
		// A hidden table has its parent UIPanel alpha set to 0 before on() is called on it; each
		// table below repeats this step.
		if (!ship_list_all.transform.gameObject.active) {
			ship_list_all.transform.parent.GetComponent<UIPanel> ().alpha = 0.0f;
		}
		ship_list_all.show = false;
		on (ship_list_all.gameObject);
        // level_ship_list is optional. Each further copy is cloned from the previous one, so it
        // keeps name and num, and its UIDragScrollView scrollView is cleared.
        if (level_ship_list != null)
        {
            add = GameObject.Instantiate(add) as GameObject;
            add.transform.parent = level_ship_list.transform;
            add.GetComponent<UIDragScrollView>().scrollView = null;
            level_ship_list.enabled = true;
            level_ship_list.repositionNow = true;
            if (!level_ship_list.transform.gameObject.active)
            {
                level_ship_list.transform.parent.GetComponent<UIPanel>().alpha = 0.0f;
            }
            level_ship_list.show = false;
            on(level_ship_list.gameObject);
		    add.transform.localPosition = Vector3.zero;
        }

        // Every key in ship_names contains exactly one of "ca", "dd", "bb" or "sp", so a ship gets
        // exactly one category copy; "sp" ships share the bb table.
        if (chuan.Contains ("ca")) {
			if (!ship_list_ca.transform.gameObject.active) {
				ship_list_ca.transform.parent.GetComponent<UIPanel>().alpha = 0.0f;
			}

			add = GameObject.Instantiate (add) as GameObject;
			add.transform.parent = ship_list_ca.transform;
			ship_list_ca.show = false;
			on(ship_list_ca.gameObject);
			add.GetComponent<UIDragScrollView>().scrollView = null;
			ship_list_ca.enabled = true;
			ship_list_ca.repositionNow = true;
			add.transform.localPosition = Vector3.zero;
		}
		if (chuan.Contains ("dd")) {
			ship_list_dd.show = false;
			on(ship_list_dd.gameObject);
			add = GameObject.Instantiate (add) as GameObject;
			if (!ship_list_dd.transform.gameObject.active) {
				ship_list_dd.transform.parent.GetComponent<UIPanel>().alpha = 0.0f;
			}

			add.transform.parent = ship_list_dd.transform;
			add.GetComponent<UIDragScrollView>().scrollView = null;
			ship_list_dd.enabled = true;
			ship_list_dd.repositionNow = true;
			add.transform.localPosition = Vector3.zero;
		}
		if (chuan.Contains ("bb") || chuan.Contains ("sp")) {
			ship_list_bb.show = false;
			on(ship_list_bb.gameObject);
			add = GameObject.Instantiate (add) as GameObject;
			if (!ship_list_bb.transform.gameObject.active) {
				ship_list_bb.transform.parent.GetComponent<UIPanel>().alpha = 0.0f;
			}

			add.transform.parent = ship_list_bb.transform;
			add.GetComponent<UIDragScrollView>().scrollView = null;
			ship_list_bb.enabled = true;
			ship_list_bb.repositionNow = true;
			add.transform.localPosition = Vector3.zero;
		}
	}

	/// <summary>
	/// Handler of the "PopText" event registered in Awake, so Event.fireOut("PopText", text)
	/// anywhere shows a short message; PopText2 passes 5 instead of 1.1.
	/// </summary>
	public void PopText(string s){
		pop_text.show (s,1.1f);
	}
	public void PopText2(string s){
        pop_text.show(s, 5f);
	}

    /// <summary>
    /// Length of the list last rendered by refresh; a list of the same length is treated as
    /// unchanged.
    /// </summary>
    int ship_num = 0;

    /// <summary>
    /// Rebuilds every ship table from a full list of keys; handler of "refreshShipList" and called
    /// directly from Awake with the account's list. An empty list, or one as long as the last
    /// rendered one, returns without changes: with ship_num 3, a new 3-key list is skipped even if
    /// its keys differ, while a 4-key list is saved to "ship_list" and rendered.
    /// </summary>
    public void refresh(List<string> list)
    {
		Transform parent = ship_list_all.transform;
        if (ship_num == list.Count || list.Count <= 0)
        {
            return;
        }
        ship_num = list.Count;
        FileUtils.getInstance().WriteFile("ship_list", String.Join(",",list.ToArray()));
        // Only children carrying NGUIShipItem are removed and other children of the tables stay.
        // Object.Destroy takes effect at the end of the frame, so the child count and indices stay
        // valid during each loop.
        for (int i = 0; i < parent.GetChildCount(); i++)
        {
            if (parent.GetChild(i).GetComponent<NGUIShipItem>() == null)
                continue;
            UnityEngine.Object.Destroy (parent.GetChild (i).gameObject);
		}
		parent = ship_list_bb.transform;
		for (int i = 0; i < parent.GetChildCount(); i++)
		{
			if (parent.GetChild(i).GetComponent<NGUIShipItem>() == null)
				continue;
			UnityEngine.Object.Destroy (parent.GetChild (i).gameObject);
		}
		parent = ship_list_dd.transform;
		for (int i = 0; i < parent.GetChildCount(); i++)
		{
			if (parent.GetChild(i).GetComponent<NGUIShipItem>() == null)
				continue;
			UnityEngine.Object.Destroy (parent.GetChild (i).gameObject);
		}
		parent = ship_list_ca.transform;
		for (int i = 0; i < parent.GetChildCount(); i++)
		{
			if (parent.GetChild(i).GetComponent<NGUIShipItem>() == null)
				continue;
			UnityEngine.Object.Destroy (parent.GetChild (i).gameObject);
        }
        if (level_ship_list != null)
        {
            parent = level_ship_list.transform;
            for (int i = 0; i < parent.GetChildCount(); i++)
            {
                if (parent.GetChild(i).GetComponent<NGUIShipItem>() == null)
                    continue;
                UnityEngine.Object.Destroy(parent.GetChild(i).gameObject);
            }
        }

        // Per key, the same naming as add_ship, then a chain of clones: ship_list_all,
        // level_ship_list if present, then the one category table.
        foreach (string name in list)
        {
            GameObject add = GameObject.Instantiate(this.button) as GameObject;

            ShipInfo ship_info = environment.getShip(name);
            if (ship_info.have != 1)
            {
                ship_info.have = 1;
                ship_info.save();
            }


            int num = chuans [name];
            string num_str = "" + ship_info.level;
            if (num < 10)
            {
                num_str += "_0" + num;
            }
            else
            {
                num_str += num;
            }
            add.name = "main_ship_" + num_str + "_button";
            add.transform.parent = ship_list_all.transform;
            add.transform.localPosition = Vector3.zero;
            add.GetComponent<NGUIShipItem>().num = num;
			add.GetComponent<NGUIShipItem> ().OnEnable ();
            if (level_ship_list != null)
            {
                add = GameObject.Instantiate(add) as GameObject;
                add.transform.parent = level_ship_list.transform;
                add.GetComponent<UIDragScrollView>().scrollView = null;
                add.transform.localPosition = Vector3.zero;
			}
			if (name.Contains("ca"))
			{
				add = GameObject.Instantiate(add) as GameObject;
				add.transform.parent = ship_list_ca.transform;
				add.GetComponent<UIDragScrollView>().scrollView = null;
				add.transform.localPosition = Vector3.zero;
			}
			if (name.Contains("dd"))
			{
				add = GameObject.Instantiate(add) as GameObject;
				add.transform.parent = ship_list_dd.transform;
				add.GetComponent<UIDragScrollView>().scrollView = null;
				add.transform.localPosition = Vector3.zero;
			}
			if (name.Contains("bb") || name.Contains("sp"))
			{
				add = GameObject.Instantiate(add) as GameObject;
				add.transform.parent = ship_list_bb.transform;
				add.GetComponent<UIDragScrollView>().scrollView = null;
				add.transform.localPosition = Vector3.zero;
			}
			// Refreshes the last copy made for this key.
			add.GetComponent<NGUIShipItem> ().OnEnable ();
        }
		// Tables are repositioned once, after all buttons are in place.
		ship_list_ca.enabled = true;
		ship_list_ca.repositionNow = true;
        ship_list_all.enabled = true;
        ship_list_all.repositionNow = true;
        ship_list_dd.enabled = true;
		ship_list_dd.repositionNow = true;
		ship_list_bb.enabled = true;
		ship_list_bb.repositionNow = true;
        if (level_ship_list != null)
        {
            level_ship_list.enabled = true;
            level_ship_list.repositionNow = true;
        }
    }

    void onPress(GameObject t, bool isPressed)
    {

    }

    /// <summary>
    /// Stores the latest drag delta; LateUpdate clamps it and turns it into rotation.
    /// </summary>
    void onDrag(GameObject t, Vector2 p){
        velocity = p;
	}

    /// <summary>
    /// Calls the base on first. Showing main_panel also shows the ship table matching list_bu's
    /// name suffix and hides the rest; a list_bu named "main_filter_dd" leaves only ship_list_dd's
    /// parent on.
    /// </summary>
    public void on(GameObject g)
    {
        base.on(g);
		if (g == main_panel) {
			if(list_bu.name.EndsWith("ca")){
				PanelOn(ship_list_ca.transform);
				PanelOff(ship_list_all.transform);
				PanelOff(ship_list_dd.transform);
				PanelOff(ship_list_bb.transform);
			}
			if(list_bu.name.EndsWith("all")){
				PanelOff(ship_list_ca.transform);
				PanelOn(ship_list_all.transform);
				PanelOff(ship_list_dd.transform);
				PanelOff(ship_list_bb.transform);
			}
			if(list_bu.name.EndsWith("bb")){
				PanelOff(ship_list_ca.transform);
				PanelOff(ship_list_all.transform);
				PanelOff(ship_list_dd.transform);
				PanelOn(ship_list_bb.transform);
			}
			if(list_bu.name.EndsWith("dd")){
				PanelOff(ship_list_ca.transform);
				PanelOff(ship_list_all.transform);
				PanelOn(ship_list_dd.transform);
				PanelOff(ship_list_bb.transform);
			}
		}
    }

    /// <summary>
    /// Handler of the "OnVideoReward" event: the panel gets the type before the state changes, and
    /// the VideoReward case in Change() then shows it over the current screen and closes
    /// slot_panel.
    /// </summary>
    public void OnVideoReward(int type)
    {
        Debug.Log("+++ OnVideoReward Type=" + type);
        video_reward_panel.GetComponent<NGUIVideoReward>().On(type);
        Singleton<FlurryLogger>.Instance.VideoWatch(type);
        Change(MainUIStatus.VideoReward);
    }

    /// <summary>
    /// Hides the panels that do not belong with now. The four overlays (video reward, level choose,
    /// quit, pvp unlock) are hidden in every state; each state block then hides all panels but its
    /// own. Other states get only the overlay step, and Change() does not call this for them.
    /// </summary>
    private void CloseOther()
    {
        off(video_reward_panel);
        off(level_choose_panel);
        off(quit_panel);
        off(pvp_unlock_panel);
        // Keeps main_panel and slot_panel.
        if (now == MainUIStatus.BuySlot)
        {
            off(ship_info_panel);
            off(daily_panel);
            off(shop_1_panel);
            off(shop_2_panel);
            off(settings_panel);
            off(upgrade_panel);
            off(statement_panel);
            off(limited_panel);
            off(recharge_1_panel);
            off(recharge_2_panel);
            off(info_panel);
            off(rank_panel);
            off(others_info_panel);
            off(rank_dialog_1);
            off(rank_dialog_2);
            off(register_panel);
            off(level_panel);
            off(rank_bonus_panel);
            off(alone_panel);
        }
        // Keeps only main_panel.
        if (now == MainUIStatus.MainPage)
        {
            off(ship_info_panel);
            off(daily_panel);
            off(shop_1_panel);
            off(shop_2_panel);
            off(settings_panel);
            off(upgrade_panel);
            off(statement_panel);
            off(limited_panel);
            off(slot_panel);
            off(recharge_1_panel);
            off(recharge_2_panel);
            off(info_panel);
            off(rank_panel);
            off(others_info_panel);
            off(rank_dialog_1);
            off(rank_dialog_2);
            off(register_panel);
            off(level_panel);
            off(rank_bonus_panel);
            off(alone_panel);
        }
        // Keeps main_panel and daily_panel.
        if (now == MainUIStatus.DailyBonus)
        {
            off(ship_info_panel);
            off(shop_1_panel);
            off(shop_2_panel);
            off(settings_panel);
            off(upgrade_panel);
            off(statement_panel);
            off(limited_panel);
            off(slot_panel);
            off(recharge_1_panel);
            off(recharge_2_panel);
            off(info_panel);
            off(rank_panel);
            off(others_info_panel);
            off(rank_dialog_1);
            off(rank_dialog_2);
            off(register_panel);
            off(level_panel);
            off(rank_bonus_panel);
            off(alone_panel);
        }
        // Shop, recharge and most other blocks hide main_panel too, so only the state's own panel
        // stays.
        if (now == MainUIStatus.Shop_1)
        {
            off(daily_panel);
            off(ship_info_panel);
            off(main_panel);
            off(shop_2_panel);
            off(settings_panel);
            off(upgrade_panel);
            off(statement_panel);
            off(limited_panel);
            off(slot_panel);
            off(recharge_1_panel);
            off(recharge_2_panel);
            off(info_panel);
            off(rank_panel);
            off(others_info_panel);
            off(rank_dialog_1);
            off(rank_dialog_2);
            off(register_panel);
            off(level_panel);
            off(rank_bonus_panel);
            off(alone_panel);
        }
        if (now == MainUIStatus.Shop_2)
        {
            off(daily_panel);
            off(ship_info_panel);
            off(main_panel);
            off(shop_1_panel);
            off(settings_panel);
            off(upgrade_panel);
            off(statement_panel);
            off(limited_panel);
            off(slot_panel);
            off(recharge_1_panel);
            off(recharge_2_panel);
            off(info_panel);
            off(rank_panel);
            off(others_info_panel);
            off(rank_dialog_1);
            off(rank_dialog_2);
            off(register_panel);
            off(level_panel);
            off(rank_bonus_panel);
            off(alone_panel);
        }
        if (now == MainUIStatus.Recharge_1)
        {
            off(daily_panel);
            off(ship_info_panel);
            off(main_panel);
            off(shop_2_panel);
            off(settings_panel);
            off(upgrade_panel);
            off(statement_panel);
            off(limited_panel);
            off(slot_panel);
            off(shop_1_panel);
            off(info_panel);
            off(rank_panel);
            off(others_info_panel);
            off(rank_dialog_1);
            off(rank_dialog_2);
            off(register_panel);
            off(level_panel);
            off(alone_panel);
            off(rank_bonus_panel);
            off(recharge_2_panel);
        }
        if (now == MainUIStatus.Recharge_2)
        {
            off(daily_panel);
            off(ship_info_panel);
            off(main_panel);
            off(shop_2_panel);
            off(settings_panel);
            off(upgrade_panel);
            off(statement_panel);
            off(limited_panel);
            off(slot_panel);
            off(shop_1_panel);
            off(info_panel);
            off(rank_panel);
            off(others_info_panel);
            off(rank_dialog_1);
            off(rank_dialog_2);
            off(register_panel);
            off(level_panel);
            off(alone_panel);
            off(rank_bonus_panel);
            off(recharge_1_panel);
        }
        if (now == MainUIStatus.Upgrade)
        {
            off(daily_panel);
            off(main_panel);
            off(ship_info_panel);
            off(shop_2_panel);
            off(settings_panel);
            off(statement_panel);
            off(limited_panel);
            off(slot_panel);
            off(shop_1_panel);
            off(recharge_1_panel);
            off(recharge_2_panel);
            off(info_panel);
            off(rank_panel);
            off(others_info_panel);
            off(rank_dialog_1);
            off(rank_dialog_2);
            off(register_panel);
            off(level_panel);
            off(rank_bonus_panel);
            off(alone_panel);
            off(alone_panel);
        }
        if (now == MainUIStatus.Statement)
        {
            off(daily_panel);
            off(ship_info_panel);
            off(main_panel);
            off(shop_2_panel);
            off(settings_panel);
            off(upgrade_panel);
            off(limited_panel);
            off(slot_panel);
            off(shop_1_panel);
            off(recharge_1_panel);
            off(recharge_2_panel);
            off(info_panel);
            off(rank_panel);
            off(others_info_panel);
            off(rank_dialog_1);
            off(rank_dialog_2);
            off(register_panel);
            off(level_panel);
            off(rank_bonus_panel);
            off(alone_panel);
        }
        if (now == MainUIStatus.Rank)
        {
            off(daily_panel);
            off(ship_info_panel);
            off(shop_1_panel);
            off(shop_2_panel);
            off(settings_panel);
            off(upgrade_panel);
            off(statement_panel);
            off(limited_panel);
            off(slot_panel);
            off(recharge_1_panel);
            off(recharge_2_panel);
            off(info_panel);
            off(main_panel);
            off(others_info_panel);
            off(rank_dialog_1);
            off(rank_dialog_2);
            off(register_panel);
            off(level_panel);
            off(rank_bonus_panel);
            off(alone_panel);
        }
        if (now == MainUIStatus.Register)
        {
            off(daily_panel);
            off(shop_1_panel);
            off(ship_info_panel);
            off(shop_2_panel);
            off(settings_panel);
            off(upgrade_panel);
            off(statement_panel);
            off(limited_panel);
            off(slot_panel);
            off(recharge_1_panel);
            off(recharge_2_panel);
            off(info_panel);
            off(main_panel);
            off(others_info_panel);
            off(rank_dialog_1);
            off(rank_dialog_2);
            off(rank_panel);
            off(level_panel);
            off(rank_bonus_panel);
            off(alone_panel);
        }
        if (now == MainUIStatus.level)
        {
            off(daily_panel);
            off(shop_1_panel);
            off(ship_info_panel);
            off(shop_2_panel);
            off(settings_panel);
            off(upgrade_panel);
            off(statement_panel);
            off(limited_panel);
            off(slot_panel);
            off(recharge_1_panel);
            off(recharge_2_panel);
            off(info_panel);
            off(main_panel);
            off(others_info_panel);
            off(rank_dialog_1);
            off(rank_dialog_2);
            off(rank_panel);
            off(register_panel);
            off(rank_bonus_panel);
            off(alone_panel);
        }
        // alone_panel is kept; the caller turns it on.
        if (now == MainUIStatus.AloneEnd)
        {
            off(daily_panel);
            off(shop_1_panel);
            off(ship_info_panel);
            off(shop_2_panel);
            off(settings_panel);
            off(upgrade_panel);
            off(statement_panel);
            off(limited_panel);
            off(slot_panel);
            off(recharge_1_panel);
            off(recharge_2_panel);
            off(info_panel);
            off(main_panel);
            off(others_info_panel);
            off(rank_dialog_1);
            off(rank_dialog_2);
            off(rank_panel);
            off(register_panel);
            off(rank_bonus_panel);
            off(level_panel);
        }
    }

    /// <summary>
    /// State at the moment a "back" button was clicked, kept for the log line in ButtonClick.
    /// </summary>
    public MainUIStatus stateFlag;
    /// <summary>
    /// Handles Escape and "close" buttons in priority order: a showing ad is hidden, nothing
    /// happens while loading_panel is up, the quanjing view is left, and only then is the stack
    /// popped. Popping sets last to the old now and now to the top entry without pushing anything;
    /// an empty stack leads to the quit state instead.
    /// </summary>
    public void back()
    {
        if (testAndroid.isAdsShowing())
        {
            testAndroid.hideAds();
            return;
        }
        if (loading_panel.active)
        {
            return;
        }
        if (quanjing)
        {
            quanjing = false;
            Event.fireOut("move");
            return;
        }
        if (stack.Count != 0)
        {
            // The upgrade camera moves back when Upgrade is left, and when it is returned to, as
            // Change moves it forward again there.
            if (now == MainUIStatus.Upgrade || stack[stack.Count - 1] == MainUIStatus.Upgrade)
            {
                cm2.move();
            }
			last = now;
			now = stack[stack.Count - 1];
			stack.RemoveAt(stack.Count - 1);
            // The listener is told about the transition before Change() applies it.
            Adunion4Unity.Instance.MainBackListener(last, now);
			Change();
		}
		else
		{
			// Change(u) pushes the current state, so backing out of quit returns to it.
			Change(MainUIStatus.quit);
		}
	}

    /// <summary>
    /// Ship models by number, each loaded once from Resources and reused afterwards; entries are
    /// never removed.
    /// </summary>
    private Dictionary<int, GameObject> shop_ships = new Dictionary<int, GameObject>();


    /// <summary>
    /// Returns the cached model for num, loading "Ship_Show/&lt;num&gt;" the first time (getShip(8)
    /// loads "Ship_Show/8"), and reactivates it if it was hidden.
    /// </summary>
    public GameObject getShip(int num)
    {
        if (!this.shop_ships.ContainsKey(num))
        {
            shop_ships.Add(num, GameObject.Instantiate(Resources.Load("Ship_Show/" + num)) as GameObject);
        }
        GameObject tem = shop_ships[num];
        if (!tem.active)
        {
            tem.SetActiveRecursively(true);
        }
        return tem;
    }
    /// <summary>
    /// Applies now: restores the main ship after Shop_2, shows or hides the feature view, runs the
    /// case for now (panels, ads, camera, scene loads) and then refreshes resource. It never
    /// touches the stack, so callers set now, last and the stack first, as Change(u) and back do.
    /// </summary>
    public void Change()
	{
		// Runs only when the state just left is Shop_2: its model is hidden and the main ship
		// shown again.
		if(last == MainUIStatus.Shop_2)
		{
			this.shop_ship.SetActiveRecursively(false);
			this.ship.SetActiveRecursively(true);
            if (environment.getHigh())
            {
                cm2.GetComponent<CameraEffect>().Close();
            }
            quanjing = false;
            velocity = Vector3.zero;
		}
        velocity = Vector3.zero;
        // The feature view is shown only for these six states and hidden for all others.
        if (now == MainUIStatus.DailyBonus || now == MainUIStatus.Info
            || now == MainUIStatus.OthersInfo || now ==MainUIStatus.rank_dialog_1 || now == MainUIStatus.rank_dialog_2
            || now == MainUIStatus.Settings)
        {
            testAndroid.showFeatureview();
        }
        else {
            testAndroid.hideFeatureview();
        }
		switch(now)
		{
            case MainUIStatus.VideoReward:
                on(video_reward_panel);
                off(slot_panel);
                break;
            case MainUIStatus.pvp_unlock:
                on(pvp_unlock_panel);
                break;
			case MainUIStatus.quit:
                Debug.Log("+++ show quit panel");
                Adunion4Unity.Instance.ShowTrueFullScreenAd("13");
                on(quit_panel);
				break;
            case MainUIStatus.ship_info:
                on(ship_info_panel);
                break;
			// The Loading scene is told which scene to open next by quality: "cao" when
			// environment.getHigh() is true, "Playing_Low" otherwise.
			case MainUIStatus.Playing:
				Hashtable ht = new Hashtable();
				if(environment.getHigh())
				{
                    Debug.Log("+++ show Playing");
					ht.Add("Scene","cao");
				}
				else
				{
					ht.Add("Scene","Playing_Low");
				}
				sceneManager.SetSceneParams("Loading",ht);
				Application.LoadLevel("Loading");
				break;
			case MainUIStatus.Shop_1:
				GameObject g = shop_1_panel;
                Debug.Log("+++ show Shop_1 panel");
                Adunion4Unity.Instance.ShowFullScreenAd("13");
                on(g);
                CloseOther();
				break;
			case MainUIStatus.Shop_2:
				// The camera is reset, and the main ship is hidden unless it is the ship on sale,
				// in which case ship and shop_ship hold the same cached model.
				velocity = Vector3.zero;
				cm.eulerAngles = new Vector3(0,124,0);
                
                if (environment.Ship != environment.shop_ship)
                {
                    ship.SetActiveRecursively(false);
                }
                shop_ship = getShip(environment.shop_ship);
                // CameraEffect is turned on only for a ship not yet owned in high quality; the
                // Shop_2 exit branch at the top of this method turns it off.
                if (environment.getShopShip().have == 0 && environment.getHigh())
                {
                    cm2.GetComponent<CameraEffect>().On();
                }
                CloseOther();
				on (shop_2_panel);
                Debug.Log("+++ show Shop_2 panel");

                cc.juli = 15;

				break;
			case MainUIStatus.DailyBonus:
                on(main_panel);
                CloseOther();
				on(daily_panel);
		        Singleton<FlurryLogger>.Instance.DailyBonus_Open(environment.daily_day);
				break;
            case MainUIStatus.Rank:
                Debug.Log("+++ show Rank panel");
                Adunion4Unity.Instance.ShowFullScreenAd("11");
                on(rank_panel);
                CloseOther();
                break;
            case MainUIStatus.MainPage:
              // The camera is reset only when the main panel was not already open, so returning
              // from a dialog keeps the current view.
              if (!main_panel.active)
              {
                cm.eulerAngles = new Vector3(0, 124, 0);
                cc.juli = 15;
                on(main_panel);
              }
              CloseOther();
			  break;
            case MainUIStatus.rank_dialog_1:
                on(rank_dialog_1);
                Debug.Log("+++ show rank_dialog_1 panel");
                break;
            case MainUIStatus.rank_dialog_2:
                on(rank_dialog_2);
                Debug.Log("+++ show rank_dialog_2 panel");
                break;
            case MainUIStatus.Recharge_1:
                Debug.Log("+++ show Recharge_1 panel");
                Adunion4Unity.Instance.ShowFullScreenAd("15");
                on(recharge_1_panel);
                CloseOther();
                break;
            case MainUIStatus.Recharge_2:
                Debug.Log("+++ show Recharge_2 panel");
                Adunion4Unity.Instance.ShowFullScreenAd("14");
                on(recharge_2_panel);
                CloseOther();
                break;
            case MainUIStatus.BuySlot:
                CloseOther();
                on(slot_panel);
                Debug.Log("+++ show slot panel");
                break;
            case MainUIStatus.LimitedOffer:
                off(shop_2_panel);
                off(daily_panel);
                environment.Limited_show = false;
                // Reads the top of the stack, which holds the state the offer was opened from, to
                // show main_panel or alone_panel underneath. Limited_show is cleared first so
                // LateUpdate does not reopen the offer.
                if (stack[stack.Count - 1] == MainUIStatus.MainPage)
                {
                    on(main_panel);
                }
                if (stack[stack.Count - 1] == MainUIStatus.AloneEnd)
                {
                    on(alone_panel);
                }
                on(limited_panel);
                Singleton<FlurryLogger>.Instance.LimitedOffer_Open(environment.hour_left);
                break;
            case MainUIStatus.Settings:
                on(settings_panel);
                break;
            case MainUIStatus.Upgrade:
                environment.ChosedSystem = environment.ChosedSystem;
                // When environment.upgrade is set, UpgradeFirst runs before the panel is shown.
                if (environment.upgrade)
                {
                    environment.UpgradeFirst();
                }
                    cm2.move();
                    on(upgrade_panel);
                CloseOther();
                break;
            case MainUIStatus.Statement:
                on(statement_panel); CloseOther();
                break;
            case MainUIStatus.Info:
                on(info_panel);
                Debug.Log("+++ show info panel");
                break;
            case MainUIStatus.Register:
                on(register_panel);
                break;
            case MainUIStatus.OthersInfo:
                on(others_info_panel);
                Debug.Log("+++ show others_info panel");
                break;
            case MainUIStatus.level:
                on(level_panel);
                CloseOther();
                break;
            case MainUIStatus.level_choose:
                on(level_choose_panel);
                break;
            case MainUIStatus.rank_bonus:
                on(rank_bonus_panel);
                break;
            case MainUIStatus.AloneEnd:
                on(alone_panel);
                Debug.Log("+++ show alone panel");
                CloseOther();
                break;
        }
        resource.Change();
    }

    /// <summary>
    /// Handler of environment.onshipchange, also called once from Awake. The argument is not read;
    /// the model comes from environment.Ship. The previous model is hidden, the new one fetched
    /// from the cache, and cm2 gets that model's cams.
    /// </summary>
    void ShipChange(int num)
    {
        if (this.ship != null)
        {
            ship.SetActiveRecursively(false);
        }
        this.ship = getShip(environment.Ship);
        this.cm2.cams = ship.GetComponent<ShipShow>().cams;
    }

	/// <summary>
	/// Moves to state u. It does nothing when already there, pushes the old state unless it is
	/// Start or pvp_unlock, then removes the first copy of u from the stack. Example: stack
	/// [MainPage, level] with now Shop_2; Change(level) gives [MainPage, level, Shop_2] after the
	/// push and [MainPage, Shop_2] after the removal, so back then returns to Shop_2.
	/// </summary>
	public void Change(MainUIStatus u)
	{
        if (now == u)
        {
            return;
        }
        // Start and pvp_unlock are never pushed, so back from a screen opened over them skips
        // them.
        if (now != MainUIStatus.Start && now != MainUIStatus.pvp_unlock)
        {
			stack.Add(now);
		}
        last = now;
		now = u;
        if (stack.Contains(now))
        {
            stack.Remove(now);
        }
		Change();
	}

    /// <summary>
    /// Handler of the "onBuySlot" event; only while the refill dialog is open does it run pvp
    /// again, which rechecks the energy.
    /// </summary>
    public void onBuySlot()
    {
        if (now == MainUIStatus.BuySlot)
        {
            pvp();
        }
    }

    /// <summary>
    /// Handler of the "OthersInfo" event; only the state change is made here.
    /// </summary>
    public void OthersInfo(Dictionary<string, object> infos)
    {
        Change(MainUIStatus.OthersInfo);
    }

    /// <summary>
    /// Gate for a PvP match, checked in order: level 4 complete, a connected player, a non-empty
    /// avatar_array (otherwise it returns silently), registration (otherwise the Register screen)
    /// and at least 2 energy (otherwise BuySlot). On success it flags ClientApp.instance for a game
    /// and loads the Loading scene with "ri" as the next scene.
    /// </summary>
    private void pvp()
    {
        if (environment.getLevel(4).complete != 1)
        {
            PopText("COMPLETE LEVEL 1-4 TO UNLOCK");
            return;
        }
        if (KBEngineApp.app.player() != null
                && KBEngineApp.app.isConnect())
        {
            Account player = (Account)KBEngineApp.app.player();
            if (player.avatar_array == null || player.avatar_array.Count <= 0)
            {
                return;
            }
            if (!player.isRegister())
            {
                Change(MainUIStatus.Register);
            }
            else
            {
                if (environment.Energy < 2)
                {
                    Change(MainUIStatus.BuySlot);
                }
                else
                {
                    Hashtable ht = new Hashtable();
                    ht.Add("Scene", "ri");
                    ClientApp.instance.game = true;
                    ClientApp.instance.check_time = -3;
                    sceneManager.SetSceneParams("Loading", ht);
                    Application.LoadLevel("Loading");
                    Singleton<FlurryLogger>.Instance.PVP_Click();
                }
            }
        }
        else
        {
            Event.fireOut("PopText", "Network connection failed");
        }
    }

    /// <summary>
    /// Handler of the "onRegister" event: logs the registration and runs the pvp gate again from
    /// the top.
    /// </summary>
    public void onRegister()
    {
        Singleton<FlurryLogger>.Instance.PVP_Register();
        pvp();
    }

    /// <summary>
    /// The state is changed before the panel is filled with num and rank.
    /// </summary>
    public void onGetRankBonus(int num, int rank)
    {
        Change(MainUIStatus.rank_bonus);
        rank_bonus_panel.GetComponent<NGUIRankBonusPanel>().On(num, rank);
    }

    /// <summary>
    /// Keeps the first instance only. In low mode it hides quit_panel, shows ads and returns, so
    /// events, tables, stack and ship model are never set up, and LateUpdate and ButtonClick take
    /// their low paths. Otherwise it registers handlers, hooks drag and press, shows the current
    /// ship and fills the tables from the server account when connected, else from the saved list.
    /// </summary>
    public override void Awake()
    {
        if (instance != null)
        {
            // Destroy(this) removes only this component, not its GameObject.
            Destroy(this);
            return;
        }
        instance = this;
        base.Awake();

        testAndroid.isVideoReady();

        environment = Saber.Constant.MyEnvironment.GetInstance();

        low = !environment.getHigh();
        if (low)
        {
            quit_panel.SetActiveRecursively(false);
            testAndroid.showAds();
            Debug.Log("+++ showAds() 03");
            return;
        }
        init();
        // Handlers are registered before the "refreshShipList" event is fired at the end of this
        // method.
        Event.registerOut("OnVideoReward", this, "OnVideoReward");
        Event.registerOut("refreshShipList", this, "refresh");
        Event.registerOut("PopText", this, "PopText");
        Event.registerOut("add_ship",this,"add_ship");
        Event.registerOut("onBuySlot",this,"onBuySlot");
        Event.registerOut("OthersInfo",this,"OthersInfo");
        Event.registerOut("onRegister", this, "onRegister");
        button.SetActiveRecursively(false);
        state = statement_panel.GetComponent<NGUIStatementPanel>();

        // Children flagged press or drag feed onPress and onDrag; drag deltas drive the camera.
        DragAndPress[] daps = GetComponentsInChildren<DragAndPress> ();
		foreach (DragAndPress s in daps) {
			if(s.press)
				UIEventListener.Get(s.gameObject).onPress += onPress;
			if(s.drag)
				UIEventListener.Get(s.gameObject).onDrag += onDrag;
		}
		
        // Shows the current ship once before subscribing to later ship changes.
        ShipChange(environment.Ship);
        environment.onshipchange += ShipChange;

        flag_info_panel = 
        register_panel.GetComponent<NGUIFlagInfoPanel> ();

        stack = new List<MainUIStatus>();

        // A connected Account's list_av takes precedence and is passed to refresh directly.
        if (KBEngineApp.app != null && KBEngineApp.app.isConnect()
            && KBEngineApp.app.player() != null
            && KBEngineApp.app.player() is Account)
        {
            refresh(((Account)KBEngineApp.app.player()).list_av);
        }
        else
        {
            // Without a connection the saved list is used, or ship_names[0] alone when none is
            // saved. Empty entries are dropped: "ship_ca_01,,ship_dd_02" gives two keys.
            string str = FileUtils.getInstance().ReadFile("ship_list");
            if(str == null)
            {
                str = ship_names[0];
            }
            List<string> list = new List<string>(str.Split(new string[]{","},StringSplitOptions.RemoveEmptyEntries));
            Event.fireOut("refreshShipList",list);
        }
        on(resource.gameObject);
    }
    /// <summary>
    /// Unsubscribes from environment and removes all event handlers this object registered.
    /// </summary>
    void OnDestroy()
    {
        environment.onshipchange -= ShipChange;
        Event.deregisterOut(this);
    }


    void Start( )
	{

	}

    /// <summary>
    /// Returns a's magnitude with b's sign, a zero b counting as positive: tonghao(-3, 5) is 3 and
    /// tonghao(3, -5) is -3. LateUpdate uses it so each decay step points toward zero.
    /// </summary>
    private float tonghao(float a, float b)
    {
        a = Mathf.Abs(a);
        if (b < 0)
        {
            return a * -1;
        }
        return a;
    }

    /// <summary>
    /// Unboxes the value; anything that is not a boxed bool throws InvalidCastException.
    /// </summary>
    private bool getBool(object t)
    {
        return (bool)t;
    }

    /// <summary>
    /// Set in Awake when environment.getHigh() is false; switches LateUpdate and ButtonClick to
    /// their reduced paths.
    /// </summary>
    private bool low = false;

    /// <summary>
    /// Low-mode back: a showing ad is hidden first; otherwise the quit panel toggles.
    /// </summary>
    public void lowBack()
    {
        if (testAndroid.isAdsShowing())
        {
            testAndroid.hideAds();
            return;
        }
        quit_panel.SetActiveRecursively(!quit_panel.active);
    }


    /// <summary>
    /// Runs in phases and returns after the first that applies: low mode only checks Escape, the
    /// start delay builds the first screen, and the result wait counts down to the ads. After that
    /// each frame checks prompts (rank bonus, network notice, daily bonus, limited offer), rotates
    /// the camera and handles Escape.
    /// </summary>
    void LateUpdate()
	{
        if (low)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                lowBack();
            }
            return;
        }
		// Scene parameters of this scene decide the first screen: a dictionary without "alone" is
		// a battle result, one with "alone" is a single-player result, and none means a plain
		// start. now, last and the stack are set directly, not through Change(u), so the stack
		// holds exactly what is added here.
		if(start_time < 1){
			start_time += Time.deltaTime;
			if(start_time>=1){
                loading_panel.SetActiveRecursively(false);
                object obj = sceneManager.GetSceneParams(sceneManager.CurrentSceneName());
				if(obj != null){
                    Dictionary<string, object> info = (Dictionary<string, object>)obj;
                    if (!info.ContainsKey("alone"))
                    {
                        wait_time = 1;
                        last = MainUIStatus.level;
                        // Statement over a stack of [MainPage], so back leads to the main page.
                        now = MainUIStatus.Statement;
                        stack.Add(MainUIStatus.MainPage);
                        CloseOther(); on(statement_panel);
                        sceneManager.RemoveSceneParams(sceneManager.CurrentSceneName());
                        state.Show(info);
                        // info["win"] must be a boxed int; a value above 0 plays the win sound.
                        if ((int)info["win"] > 0)
                        {
                            AudioManager.Instance.Win();
                        }
                        else
                        {
                            AudioManager.Instance.Fail();
                        }
                    }
                    else
                    {
                        wait_time = 1;
                        last = MainUIStatus.MainPage;
                        // AloneEnd over [MainPage, level], so back leads to the level screen, then
                        // to the main page.
                        now = MainUIStatus.AloneEnd;
                        stack.Add(MainUIStatus.MainPage);
						stack.Add(MainUIStatus.level);
                        CloseOther(); off(alone_panel);
                        alone_panel.GetComponent<NGUIAlonePanel>().setInfo(info);
                        // info["1"] must be a boxed bool; a win keeps the result up for 2 seconds
                        // before the ads, a loss for 1.
                        if (getBool(info["1"]))
                        {
                            AudioManager.Instance.Win();
                            wait_time = 2;
                        }
                        else
                        {
                            AudioManager.Instance.Fail();
                            wait_time = 1;
                        }
                        on(alone_panel);
                        // When environment.pvp_yindao is set and level 4 is complete, the pvp
                        // unlock overlay opens above the result; Change(u) pushes AloneEnd, so
                        // back returns to it.
                        if (environment.pvp_yindao && environment.getLevel(4).complete == 1)
                        {
                            environment.PvpYindao();
                            Change(MainUIStatus.pvp_unlock);
                        }
                        // Parameters are removed once read, so a later load of this scene without
                        // new ones starts plainly.
                        sceneManager.RemoveSceneParams(sceneManager.CurrentSceneName());
                    }
				}
				else{
                    testAndroid.showAds();
                    // No parameters: both states become MainUIStatus.main, ads are shown and the
                    // full ship list is the visible table.
                    now = last = MainUIStatus.main;
                    CloseOther();

                    on(main_panel);
                    PanelOn(ship_list_all.transform);
                    PanelOff(ship_list_dd.transform);
                    PanelOff(ship_list_bb.transform);
                    PanelOff(ship_list_ca.transform);
                }
                resource.Change();
            }
			return;
		}
        // Counts down after a result; the frame it reaches 0 shows the ads and gives the reward
        // once, and until then nothing below runs.
        if (wait_time > 0)
        {
            wait_time -= Time.deltaTime;
            if (wait_time <= 0)
            {
                testAndroid.showAds();
                Debug.Log("+++ showAds() 02");

                Adunion4Unity.Instance.RewardGive();
                Adunion4Unity.Instance.ShowTrueFullScreenAd("12");
            }
            return;
        }
        
		// Opens only on the main page; Change(rank_bonus) moves now away from MainPage, so the
		// second rank bonus check further down does not fire in the same frame.
		if (environment.RankBonus && now == MainUIStatus.MainPage) {
			int[] re;
			re = environment.xianshiRankBonus ();
			rank_bonus_panel.GetComponent<NGUIRankBonusPanel> ().On (re [0], re [1]);
			Change (MainUIStatus.rank_bonus);
		}
        // One-shot network failure notice: the flag is cleared as the message shows.
        if (environment.DisableConnect)
        {
            environment.DisableConnect = false;
            PopText2("Network connection failed!");
        }
        if (KBEngineApp.app.isConnect() && KBEngineApp.app.player() != null)
        {
            Account player = (Account)KBEngineApp.app.player();
            // The daily bonus opens once per run (daily_show), only on the main page, not for
            // Freshman, and only when the player reports it due.
            if (!environment.daily_show && player.daily() && !environment.Freshman && now == MainUIStatus.MainPage){
                Change(MainUIStatus.DailyBonus);
                environment.daily_show = true;
    		}
            if (environment.Limited_show)
            {
                // Both server values are unboxed as double. The offer opens while (172800 -
                // (now_time - limited_offer_time)) / 60 is above 0 in integer math: a gap of
                // 100000 gives 1213 and opens it, a gap of 172750 gives 50 / 60 = 0 and does not.
                // The LimitedOffer case clears Limited_show, so it opens once.
                double limit = (double)player.getDefinedProperty("limited_offer_time");
                double now2 = (double)player.getDefinedProperty("now_time");
                if (limit > 0)
                {
                    if (now == MainUIStatus.MainPage || now == MainUIStatus.AloneEnd)
                    {
                        int hour_left = (int)(now2 - limit);
                        hour_left = (172800 - hour_left)/60;
                        if (hour_left > 0)
                        {
                            Change(MainUIStatus.LimitedOffer);
                        }
                    }
                }
            }
        }
		// Drag rotation runs only while the velocity's squared length is above 1. Velocity is
		// clamped to ±90 per axis, the rate to ±15 for yaw and ±10 for pitch, applied at twice
		// that in degrees per second: velocity (30, -20) gives speed (15, -10) and a change of +20
		// pitch and +30 yaw per second.
		if (velocity.sqrMagnitude > 1) {
			if(velocity.x > 90){
				velocity.x = 90;
			}
			if(velocity.y > 90){
				velocity.y = 90;
			}
			if(velocity.x < -90){
				velocity.x = -90;
			}
			if(velocity.y < -90){
				velocity.y = -90;
			}
            Vector3 speed = Vector3.zero;
			speed.y = Mathf.Clamp(velocity.y,-10,10);
			speed.x = Mathf.Clamp(velocity.x,-15,15);
			Vector3 euler = cm.eulerAngles + new Vector3(-speed.y*2,speed.x*2,0.0f)*Time.deltaTime;
			// Unity reports pitch in 0 to 360, so values above 90 are shifted down by 360 before
			// clamping to -8..50: 350 becomes -10, then -8.
			while(euler.x > 90){
				euler.x -= 360;
			}
			if(euler.x > 50){
				euler.x = 50;
			}
				if(euler.x < -8){
					euler.x = -8;
				}
			cm.eulerAngles = euler;
			// Decay: Mathf.Lerp clamps its t to 0..1, and with each axis at most 90 the step is
			// |v| * deltaTime, so each axis loses that share per frame; at 60 frames per second an
			// x of 90 drops by 1.5 to 88.5. tonghao gives the step the axis's sign so it shrinks
			// toward zero.
			velocity -= new Vector3(tonghao(Mathf.Lerp(0,180*Time.deltaTime,Mathf.Abs(velocity.x)/180),velocity.x),tonghao(Mathf.Lerp(0,180*Time.deltaTime,Mathf.Abs(velocity.y)/180),velocity.y),0.0f);
		}
        if (environment.RankBonus && now == MainUIStatus.MainPage)
        {
            int[] re;
            re = environment.xianshiRankBonus();
            onGetRankBonus(re[0], re[1]);
        }
		// Escape is ignored while juhua is up or within 0.1 s of the last click; it shares
		// button_click_time with ButtonClick, so a key press and a click cannot both act at once.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if(juhua.active){
				return;
			}
			if(Time.time - button_click_time < 0.1){
				return;
			}
		AudioManager.Instance.click();
		button_click_time = Time.time;

		back ();
		}
	}

	/// <summary>
	/// Tables are shown and hidden through their parent object, which carries the UIPanel whose
	/// alpha add_ship sets.
	/// </summary>
	private void PanelOff(Transform t){
		off (t.parent.gameObject);
	}

	private void PanelOn(Transform t){
		on (t.parent.gameObject);
	}

    /// <summary>
    /// Time.time of the last accepted click or Escape press.
    /// </summary>
    private float button_click_time;

    public int list_wait_count;

    /// <summary>
    /// Moved on entering and leaving Upgrade, given the current ship's cams by ShipChange, and its
    /// CameraEffect toggled around Shop_2.
    /// </summary>
    public UpgradeCm cm2;

    /// <summary>
    /// Routes a click by button name and by now; true means handled. Low mode matches a few names
    /// first and otherwise falls through. Next come the debounce and busy checks, then names that
    /// work anywhere (video, ads, quit, more, back, close, currencies, energy, info, settings,
    /// shop), and finally one block per state, each returning true even for names it does not
    /// match.
    /// </summary>
    public override bool ButtonClick(UIEvent button)
    {
        if (low)
        {
            if (button.name.Contains("more"))
            {
                Debug.Log("+++ Click low_more");
                testAndroid.MoreGame();
                return true;
            }
            else if (button.name.Equals("quit_yes"))
            {
                Debug.Log("+++ Click low_quit_yes");
                testAndroid.Exit();
                return true;
            }
            else if (button.name.Contains("back")
                    || button.name.Contains("close"))
            {
                lowBack();
                Debug.Log("+++ Click low_back");
                return true;
            }
            else if (button.name.Contains("battle"))
            {
                Debug.Log("+++ Click low_battle");
                Hashtable ht = new Hashtable();
                ht.Add("Scene", "low_play");
                sceneManager.SetSceneParams("Loading", ht);
                Application.LoadLevel("Loading");
                Singleton<FlurryLogger>.Instance.Level_Play_Replay(-1);
                return true;
            }
        }
        
        
		// Clicks within 0.1 s of the last accepted one are swallowed.
		if(Time.time - button_click_time < 0.1){
			return true;
		}
		// No input is taken while juhua is up, the result wait runs or loading_panel is shown.
		if(juhua.active || wait_time > 0){
			return true;
		}
        if (loading_panel.active)
        {
            return true;
        }
		// VideoType is set to 1 from the BuySlot screen and to 0 elsewhere before the video
		// starts.
		if (button.name.Contains ("video")) {
            if (now == MainUIStatus.BuySlot)
            {
                environment.VideoType = 1;
            }
            else
            {
                environment.VideoType = 0;
            }
			testAndroid.ShowVideo ();
            return true;
		}
        // main_ads does not return, so the click goes on to the checks below.
        if (button.name.Equals("main_ads"))
        {
            Debug.Log("+++ Click main_ads");
            testAndroid.showAds();
            Debug.Log("+++ showAds() 04");
        }
        if (button.name.Equals("quit_yes"))
        {
            testAndroid.Exit();
            return true;
        }
		if (button.name.Contains ("more")) {
            testAndroid.MoreGame();
			return true;
		}
		// The click sound and debounce time apply only from here on; the buttons above that return
		// are silent and leave the debounce time unchanged.
		AudioManager.Instance.click();
		button_click_time = Time.time;
		// "back" names go to the base class back, not this class's back; "close" names use this
		// class's back. A name holding both is handled as back, since it is checked first.
		if (button.name.Contains ("back")) {
            stateFlag = now;
            Debug.Log(stateFlag.ToString());
			base.back ();
            if (now == MainUIStatus.level && stateFlag == MainUIStatus.Playing)
            {
                Debug.Log("+++ Click back to level");
            }

            return true;
		}
		if (button.name.Contains ("close")) {
			back ();
            Debug.Log("+++ Click close");
            return true;
		}
        // The unlock overlay's button closes it and runs the pvp gate.
        if (now == MainUIStatus.pvp_unlock
             && button.name.Contains("pvp"))
        {
            Debug.Log("+++ Click pvp");
            off(pvp_unlock_panel);
            pvp();
            return true;
        }
        if (button.name.Contains("main_money_1"))
        {
            Change(MainUIStatus.Recharge_1);
            Singleton<FlurryLogger>.Instance.Coins_Open("Shop");
            return true;
        }
		if (button.name.Contains ("main_money_2")) {
            Change(MainUIStatus.Recharge_2);
            Singleton<FlurryLogger>.Instance.Golds_Open("Shop");
			return true;
		}
        // Energy below 10 opens the refill dialog; a full tank only shows a message.
        if (button.name.Equals("energy_bg"))
        {
            if (KBEngineApp.app.player() != null
                    && KBEngineApp.app.isConnect())
            {
                if (environment.Energy < 10)
                {
                    Change(MainUIStatus.BuySlot);
                }
                else
                {
                    Event.fireOut("PopText", "Fuel is already filled!");
                }
            }
            else
            {
                Event.fireOut("PopText", "Network connection failed!");
            }
            return true;
        }
        if (button.name.Equals("info_button")) {
            Change(MainUIStatus.Info);
            return true;
        }
		if(button.name.Contains("setting")){
			Change(MainUIStatus.Settings);
            return true;
		}
		// The shop buttons do nothing while already in Shop_2.
		if(button.name.Equals("main_shop_button")||button.name.Equals("zzz_maichuan")){
        if(now != MainUIStatus.Shop_2){
                Change(MainUIStatus.Shop_1);
            }
            return true;
        }
        // In Shop_2 every click returns true. While quanjing is on, any click only leaves that
        // view.
        if (now == MainUIStatus.Shop_2)
        {
            if (quanjing)
            {
                quanjing = false;
                Event.fireOut("move");
                return true;
            }
            if (button.name.Equals("shipinfo_quanjing"))
            {
                Event.fireOut("move");
                quanjing = true;
                return true;
            }
            // Gold purchase: cost_diamond against Cash_2 and buyShip with 1; the silver button
            // below uses cost_cash against Cash_1 and 0. Short funds open the matching recharge
            // screen with a message.
            if (button.name.Equals("ship_jinbi_button"))
            {
                if (KBEngineApp.app.player() == null
                        || !KBEngineApp.app.isConnect())
                {
                    Event.fireOut("PopText", "Network connection failed!");
                    return true;
                }
                Account player = (Account)KBEngineApp.app.player();
                ShipInfo info = environment.getShopShip();
                if (info.cost_diamond <= environment.Cash_2)
                {
                    player.buyShip(info.key, 1);
                }
                else
                {
                    Singleton<FlurryLogger>.Instance.Golds_Open("BuyShip");
                    Change(MainUIStatus.Recharge_2);
                    Event.fireOut("PopText", "Don't have enough gold.");
                }
                return true;
            }
            // Without a connection this returns with no message, unlike the gold button.
            if (button.name.Equals("ship_yinbi_button"))
            {
                if (KBEngineApp.app.player() == null
                        || !KBEngineApp.app.isConnect())
                {
                    return true;
                }
                Account player = (Account)KBEngineApp.app.player();
                ShipInfo info = environment.getShopShip();
                if (info.cost_cash <= environment.Cash_1)
                {
                    player.buyShip(info.key, 0);
                }
                else
                {
                    Singleton<FlurryLogger>.Instance.Coins_Open("BuyShip");
                    Change(MainUIStatus.Recharge_1);
                    Event.fireOut("PopText", "Don't have enough silver.");
                }
                return true;
            }
            return true;
        }
        if (now == MainUIStatus.Rank) {
            if (button.GetComponent<NGUIRankItem>() != null)
            {
                button.GetComponent<NGUIRankItem>().click();
                return true;
            }
            if (button.name.Equals("current_rank_button"))
            {
                Change(MainUIStatus.rank_dialog_1);
                return true;
            }
            if (button.name.Equals("rank_tishi_button"))
            {
                Change(MainUIStatus.rank_dialog_2);
                return true;
            }
            return true;
        }
        // click() runs before Change so any selection it makes is in place when the Shop_2 case
        // reads environment.shop_ship.
        if (now == MainUIStatus.Shop_1) {
          if( button.GetComponent<NGUIShopItem>() != null )
          {
              button.GetComponent<NGUIShopItem>().click();
              this.Change(MainUIStatus.Shop_2);
          }
            if (button.name.Equals("ship_info_button")) {
                Change(MainUIStatus.ship_info);
            }
          return true;
        }
        if (now == MainUIStatus.Register) {
            if (button.name.Equals("flag_select_button"))
            {
                flag_info_panel.showFlag();
                return true;
            }
            if (button.name.Contains("left"))
            {
                flag_info_panel.flagLeft();
                return true;
            }
            if (button.name.Contains("right"))
            {
                flag_info_panel.flagRight();
                return true;
            }
            if (button.name.Equals("confirm_button")) {
				flag_info_panel.register();
                return true;
			}
			if(button.name.Equals("name_input")){
				flag_info_panel.InputName();
				return true;
			}
            return true;
        }
        if (now == MainUIStatus.Upgrade) {
            if (button.GetComponent<NGUIUpgradeItem>() != null)
            {
                button.GetComponent<NGUIUpgradeItem>().OnClick();
            }
            // ss is the chosen system's current level. The connection is checked first; levels of
            // 4 and above are then ignored, so up_price_list is read at 0..3 only. Example: ss 2
            // needs up_price_list[2] silver (Cash_1).
            if (button.name.Equals("upgrade_button")) {
                int ss = 0;
                ShipInfo info = environment.getShip();
                ss = info.ship_level[environment.ChosedSystem];
                if (KBEngineApp.app.player() == null
                        || !KBEngineApp.app.isConnect())
                {
                    Event.fireOut("PopText", "Network connection failed!");
                    return true;
                }
                if (ss >= 4)
                {
                    return true;
                }
                if (environment.Cash_1 < info.up_price_list[ss])
                {
                    Singleton<FlurryLogger>.Instance.Coins_Open("Upgrade");
                    Change(MainUIStatus.Recharge_1);
                    Event.fireOut("PopText", "Don't have enough silver.");
                    return true;
                }
                Account player = (Account)KBEngineApp.app.player();
                player.updateShip(environment.Ship,environment.ChosedSystem);
            }
            return true;
        }
        if (now == MainUIStatus.BuySlot)
        {
            if (button.name.Equals("refill_button"))
            {
                // A refill costs 10 - Energy in Cash_2: with 3 energy, 7 is needed. juhua is
                // raised before the server call.
                if (environment.Cash_2 >= (10 - environment.Energy))
                {
                    Event.fireOut("juhua", true);
                    KBEngineApp.app.player().baseCall("buyEnergy");
                }
                else
                {
                    Singleton<FlurryLogger>.Instance.Coins_Open("BuySlot");
                    Change(MainUIStatus.Recharge_2);
                    Event.fireOut("PopText", "Don't have enough gold.");
                    return true;
                }
                return true;
            }
            return true;
        }
        if (now == MainUIStatus.DailyBonus) {
			if(button.name.Equals("get_daily_bonus")){
                KBEngineApp.app.player().baseCall("getDailyBonus");
                Event.fireOut("juhua", true);
				return true;
			}
            if (button.name.Equals("chakan_Ship"))
            {
                // 7 is the number chuans gives "ship_dd_01".
                environment.shop_ship = 7;
                Change(MainUIStatus.Shop_2);
                return true;
            }
            return true;
        }
        if (now == MainUIStatus.level)
        {
            if (button.name.Equals("mission_start_button")) {
              Change(MainUIStatus.Playing);
                return true;
            }
            // scene stays within 0..9 and each move jumps to its first level, scene * 4 + 1: scene
            // 2 gives level 9, scene 9 gives level 37.
            if (button.name.Equals("left_arrow")) {
                if (environment.scene <= 0)
                {
                    return true;
                }
                environment.scene--;
                environment.Level = environment.scene * 4 + 1;
                return true;
            }
            if (button.name.Equals("right_arrow")) {
                if (environment.scene >= 9)
                {
                    return true;
                }
                environment.scene++;
                environment.Level = environment.scene * 4 + 1;
                return true;
            }
            if (button.name.Equals("level_button"))
            {
                // The level item sits on the button's parent, not on the button.
                button.transform.parent.GetComponent<NGUILevelItem>().click();
                return true;
            }
            if (button.name.Equals("mission_ship_info"))
            {
                // A level with a fixed ship shows that ship in Shop_2; otherwise the player picks
                // one in level_choose.
                if (environment.getLevel().ship.Length > 0)
                {
                    environment.shop_ship = MyUtil.getNum(environment.getAloneShip(environment.getLevel().ship).modelID);
                    Change(MainUIStatus.Shop_2);
                }
                else
                {
                    Change(MainUIStatus.level_choose);
                }
                return true;
            }
            return true;
        }
        if (now == MainUIStatus.Statement) {
            if (button.name.Contains("pvp"))
            {
                Debug.Log("+++ Click main_pvp");
                pvp();
                return true;
            }
            return true;
        }
        if (now == MainUIStatus.AloneEnd)
        {
            if (button.name.Equals("battle_button"))
            {
                alone_panel.GetComponent<NGUIAlonePanel>().nextBattle();
                return true;
            }
            return true;
        }
        if (now == MainUIStatus.Recharge_1 || now == MainUIStatus.Recharge_2)
        {
            if (button.name.Contains("purchase_bg"))
            {
                button.transform.parent.GetComponent<NGUIPurchaseItem>().purchase();
                return true;
            }
            return true;
        }
        if (now == MainUIStatus.level_choose)
        {
            // Picking a ship then goes back to the screen underneath.
            if (button.GetComponent<NGUIShipItem>() != null)
            {
                button.GetComponent<NGUIShipItem>().Click();
                back();
                return true;
            }
            return true;
        }
        if (now == MainUIStatus.LimitedOffer)
        {
            if (button.name.Contains("show"))
            {
                // 16 is the number chuans gives "ship_sp_01".
                environment.shop_ship = 16;
                Change(MainUIStatus.Shop_2);
                return true;
            }
            if (button.name.Contains("buy"))
            {
                testAndroid.purchase(12);
                Event.fireOut("juhua", true);
                return true;
            }
            return true;
        }
        if (now == MainUIStatus.MainPage)
        {
            if (button.name.Equals("limited_offer_button_bg"))
            {
                if (KBEngineApp.app.player() != null
                        && KBEngineApp.app.isConnect())
                {
                    Change(MainUIStatus.LimitedOffer);
                }
                else
                {
                    Event.fireOut("PopText", "Network connection failed!");
                }
                return true;
            }
            if (button.name.Equals("main_rank_button"))
            {
                if (KBEngineApp.app.player() != null
                        && KBEngineApp.app.isConnect())
                {
                    Change(MainUIStatus.Rank);
                }
                else
                {
                    Event.fireOut("PopText", "Network connection failed!");
                }
                return true;
            }
            // Freshman players are sent to the "freshman" scene instead of the pvp gate; the
            // battle button below does the same.
            if (button.name.Contains("pvp"))
            {
                Debug.Log("+++ Click fresh_pvp");
                if (environment.Freshman)
                {
                    Hashtable ht = new Hashtable();
                    ht.Add("Scene", "freshman");
                    sceneManager.SetSceneParams("Loading", ht);
                    Application.LoadLevel("Loading");
                    return true;
                }
                pvp();
                return true;
            }
            if (button.GetComponent<NGUIShipItem>() != null)
            {
                button.GetComponent<NGUIShipItem>().Click();
                return true;
            }
            if (button.name.Contains("more"))
            {
                testAndroid.MoreGame();
                return true;
            }
            if (button.name.Contains("upgrade"))
            {
                Debug.Log("+++ Click upgrade");
                Adunion4Unity.Instance.ShowFullScreenAd("12");
                Change(MainUIStatus.Upgrade);
                return true;
            }
            if (button.name.Contains("battle"))
            {
                Debug.Log("+++ Click battle");
                Adunion4Unity.Instance.ShowFullScreenAd("16");
                if (environment.Freshman)
                {
                    Hashtable ht = new Hashtable();
                    ht.Add("Scene", "freshman");
                    sceneManager.SetSceneParams("Loading", ht);
                    Application.LoadLevel("Loading");
                }
                else
                {
                    Change(MainUIStatus.level);
                }
                Singleton<FlurryLogger>.Instance.Level_Click();
                return true;
            }
            if (button.name.Contains("daily_button"))
            {
                if (KBEngineApp.app.player() != null
                        && KBEngineApp.app.isConnect())
                {
                    Change(MainUIStatus.DailyBonus);
                }
                else
                {
                    Event.fireOut("PopText", "Network connection failed!");
                }
                return true;
            }
            // Reselecting the current filter does nothing; otherwise the highlight moves to the
            // clicked button and the table matching its name suffix (ca, all, bb, dd) is shown.
            if ( button.name.Contains("main_filter_"))
            {
                if(list_bu.gameObject == button.gameObject)
				{
					return true;
				}
				list_bu.target.spriteName = list_bu.normalSprite = "filter_all";
				list_bu = button.GetComponent<UIImageButton>();
				list_bu.normalSprite = "guangxiao_all";
				list_bu.target.spriteName = list_bu.normalSprite = "guangxiao_all";
				if(button.name.EndsWith("ca"))
					{
					PanelOn(ship_list_ca.transform);
					PanelOff(ship_list_all.transform);
					PanelOff(ship_list_dd.transform);
					PanelOff(ship_list_bb.transform);
					}
				if(button.name.EndsWith("all"))
					{
					PanelOff(ship_list_ca.transform);
					PanelOn(ship_list_all.transform);
					PanelOff(ship_list_dd.transform);
					PanelOff(ship_list_bb.transform);
				}
                if (button.name.EndsWith("bb"))
                    {
					PanelOff(ship_list_ca.transform);
					PanelOff(ship_list_all.transform);
					PanelOff(ship_list_dd.transform);
					PanelOn(ship_list_bb.transform);
					}
                if (button.name.EndsWith("dd"))
                    {
					PanelOff(ship_list_ca.transform);
					PanelOff(ship_list_all.transform);
					PanelOn(ship_list_dd.transform);
					PanelOff(ship_list_bb.transform);
				}
                return true;
            }
        }
        // Reached only for main-page clicks not matched above and for states without a block here;
        // these are reported as unhandled.
        return false;
    }
}
