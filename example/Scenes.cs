/*
 * Builds in code the object trees that the game's scenes and prefabs would otherwise load: Host
 * installs Build as Application.sceneBuilder and Prefab as Resources.loader. Build calls Menu or
 * Battle, which lay out panels and buttons from the string tables through Panels and Buttons and
 * hand objects to the game scripts' fields, directly or by field name through Set. Fill then walks
 * every script under each root and gives each still-null public GameObject or component field an
 * empty child named after the field. Make is where every object here is created and parented. Menu
 * and Build read MyEnvironment's high flag, so Host sets it before the menu loads.
 */
using System;
using System.Reflection;
using Saber.Constant;
using Saber.Scenes;
using UnityEngine;
using yX.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Builds each scene the game loads, as its scene file would, and the blank placeholders of its
/// prefabs.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The menu's panels and the buttons on each; "*panel" starts shown.
    /// </summary>
    static readonly string[] MenuPanels =
    {
        "*loading_panel:",
        "main_panel: main_shop_button main_rank_button main_pvp_button main_upgrade_button main_battle_button daily_button limited_offer_button_bg main_more main_ads main_setting_button info_button main_video_button",
        "shop_1_panel: ship_info_button shop_1_close",
        "shop_2_panel: shipinfo_quanjing ship_jinbi_button ship_yinbi_button shop_2_close",
        "ship_info_panel: ship_info_close",
        "daily_panel: get_daily_bonus chakan_Ship daily_close",
        "upgrade_panel: upgrade_button upgrade_close",
        "rank_panel: current_rank_button rank_tishi_button rank_close",
        "rank_dialog_1: rank_dialog_1_close",
        "rank_dialog_2: rank_dialog_2_close",
        "others_info_panel: others_info_close",
        "rank_bonus_panel: rank_bonus_close",
        "register_panel: flag_select_button flag_left flag_right confirm_button name_input register_close",
        "level_panel: mission_start_button left_arrow right_arrow mission_ship_info level_close",
        "level_choose_panel: level_choose_close",
        "slot_panel: refill_button slot_video slot_close",
        "limited_panel: limited_show limited_buy limited_close",
        "statement_panel: statement_pvp statement_close",
        "alone_panel: battle_button alone_close",
        "pvp_unlock_panel: unlock_pvp unlock_close",
        "quit_panel: quit_yes quit_close",
        "video_reward_panel: reward_close",
        "settings_panel: settings_close",
        "info_panel: info_close",
        "recharge_1_panel: recharge_1_close",
        "recharge_2_panel: recharge_2_close",
    };

    /// <summary>
    /// On a low-end device the menu is its plain buttons and the quit dialog: MainButton answers
    /// no other name there and keeps no history.
    /// </summary>
    static readonly string[] LowMenuPanels =
    {
        "*main_panel: main_more main_battle_button",
        "quit_panel: quit_yes quit_close",
    };

    /// <summary>
    /// Two battle panels start shown, shoot_panel and mission_info, and several panels have their
    /// own button named "back"; matching and die have no buttons.
    /// </summary>
    static readonly string[] BattlePanels =
    {
        "*shoot_panel: shoot_aim_button shoot_setting_icon shoot_info_button",
        "setting_panel: quit help back",
        "quit_panel: quit_yes back",
        "help_panel: back",
        "info_panel: back",
        "*mission_info: back",
        "rate_panel: rate_button back",
        "matching:",
        "die:",
    };

    /// <summary>
    /// The scene name picks what is built; an unknown name builds nothing, but the Fill pass below
    /// still runs over the roots already present.
    /// </summary>
    public static void Build(string scene)
    {
        // Battle's first flag goes to GameController.ai and the second to GameController.freshman:
        // "freshman" gets both, "ri" gets neither, and the three other battle names get ai without
        // the freshman setup.
        switch (scene)
        {
            case "Loading":
                new GameObject("Loading").AddComponent<Loading>();
                break;
            case "test":
                Menu();
                break;
            case "freshman":
                Battle(true, true);
                break;
            case "ri":
                Battle(false, false);
                break;
            case "cao":
            case "Playing_Low":
            case "low_play":
                Battle(true, false);
                break;
        }
        // Filling runs after all explicit wiring, and Fill skips fields that are already set, so
        // the references made by Menu and Battle stay as they are.
        foreach (GameObject root in Engine.Roots())
        {
            // Passing true includes inactive objects, so scripts on panels that start hidden are
            // filled as well.
            foreach (MonoBehaviour script in root.GetComponentsInChildren<MonoBehaviour>(true))
            {
                // The low-end menu holds only its own panels.
                if (script is MainButton && !MyEnvironment.GetInstance().getHigh())
                {
                    continue;
                }
                // Components that Fill adds are filled in turn inside Fill, not by this loop.
                Fill(script);
            }
        }
    }

    /// <summary>
    /// The sounds the game ships under Resources/Audio.
    /// </summary>
    static readonly string[] Sounds = "Music_Win,Music_Fail,Music_Menu,Music_matching,Music_Start,button,fire_,water_,baozha_,die,launchrocket,start_0,start_1,upgrade,mission complete".Split(',');

    /// <summary>
    /// Audio/NAME: an object NAME with a blank one-second clip; the scene music loops; a name the
    /// game does not ship is not found. Ship_Show/N: a ship with its upgrade camera view.
    /// </summary>
    public static Object Prefab(string path)
    {
        // A path is a folder and a name, for example "Audio/button" gives an object named "button"
        // and "Ship_Show/3" gives "ship_show_3"; any first part other than Audio takes the ship
        // branch.
        string[] parts = path.Split('/');
        // Returning null lets the caller treat the sound as not found, for example
        // "Audio/explode", which is not in Sounds.
        if (parts[0] == "Audio" && Array.IndexOf(Sounds, parts[1]) < 0)
        {
            return null;
        }
        var prefab = new GameObject(parts[0] == "Audio" ? parts[1] : "ship_show_" + parts[1]);
        if (parts[0] == "Audio")
        {
            AudioSource source = prefab.AddComponent<AudioSource>();
            // A length of one second lets code that waits on the clip see it end.
            source.clip = new AudioClip { length = 1 };
            // Only the menu, start and matching tracks loop; Music_Win, for example, plays once.
            source.loop = parts[1] == "Music_Menu" || parts[1] == "Music_Start" || parts[1] == "Music_matching";
        }
        else
        {
            // The view is a child of the ship object, placed 5 up and 10 back, and is the only
            // camera in ShipShow.cams.
            Transform view = Make("upgrade_view", prefab.transform).transform;
            view.position = new Vector3(0, 5, -10);
            prefab.AddComponent<ShipShow>().cams = new[] { view };
        }
        return prefab;
    }

    /// <summary>
    /// ClientApp and AudioManager exist in both menu variants; the low-end branch returns before
    /// any of the lists, shop items or harbour objects below are made.
    /// </summary>
    static void Menu()
    {
        new GameObject("ClientApp").AddComponent<ClientApp>();
        new GameObject("AudioManager").AddComponent<AudioManager>();
        GameObject root = new GameObject("UI Root");
        MainButton menu = root.AddComponent<MainButton>();
        if (!MyEnvironment.GetInstance().getHigh())
        {
            Panels(root, menu, LowMenuPanels);
            return;
        }
        Panels(root, menu, MenuPanels);
        // This drag surface takes drags only; its press flag stays false.
        Make("main_drag", root.transform, typeof(DragAndPress)).GetComponent<DragAndPress>().drag = true;
        menu.juhua = Make("juhua", root.transform, typeof(NGUIJuhua));
        menu.button = Make("button", root.transform, typeof(NGUIShipItem), typeof(UIDragScrollView), typeof(UIEvent), typeof(UISprite));
        menu.pop_text = Make("pop_text", root.transform, typeof(PopText), typeof(TweenScale), typeof(TweenAlpha), typeof(UILabel)).GetComponent<PopText>();
        menu.resource = Make("resource", root.transform, typeof(NGUIResourcesTitle)).GetComponent<NGUIResourcesTitle>();
        // The money and energy buttons are children of the resource bar, so their clicks reach
        // listeners through it.
        Buttons(menu.resource.gameObject, "main_money_1 main_money_2 energy_bg");
        menu.cm2 = Make("Main Camera", root.transform, typeof(UpgradeCm), typeof(CameraEffect)).GetComponent<UpgradeCm>();

        // Each filter gets a list panel under main_panel holding a UITable, which Set stores in
        // MainButton's field ship_list_FILTER if that field exists, plus a clickable tab button.
        foreach (string filter in new[] { "ca", "all", "dd", "bb" })
        {
            GameObject list = Make("list_" + filter, menu.main_panel.transform, typeof(UIPanel));
            Set(menu, "ship_list_" + filter, Make("ship_list_" + filter, list.transform, typeof(UITable)).GetComponent<UITable>());
            GameObject bu = Make("main_filter_" + filter, menu.main_panel.transform, typeof(UIEvent), typeof(UIImageButton), typeof(UISprite));
            // The image button's target is the sprite on its own object.
            bu.GetComponent<UIImageButton>().target = bu.GetComponent<UISprite>();
            if (filter == "all")
            {
                // The "all" tab is stored in both list_bu and list_all_bu.
                menu.list_bu = menu.list_all_bu = bu.GetComponent<UIImageButton>();
            }
        }
        menu.level_choose_panel.AddComponent<UIPanel>();
        menu.level_ship_list = Make("level_ship_list", menu.level_choose_panel.transform, typeof(UITable)).GetComponent<UITable>();
        // Sixteen shop items with zero-padded names: i = 3 gives "shop_ship_03" with num 3.
        for (int i = 1; i <= 16; i++)
        {
            Make("shop_ship_" + i.ToString("00"), menu.shop_1_panel.transform, typeof(NGUIShopItem), typeof(UIEvent)).GetComponent<NGUIShopItem>().num = i;
        }
        for (int i = 1; i <= 3; i++)
        {
            // Rank items get ids 101 to 103.
            Make("rank_item_" + i, menu.rank_panel.transform, typeof(NGUIRankItem), typeof(UIEvent)).GetComponent<NGUIRankItem>().id = 100 + i;
        }
        for (int i = 0; i < 4; i++)
        {
            // Upgrade items get system numbers 0 to 3.
            Make("system_" + i, menu.upgrade_panel.transform, typeof(NGUIUpgradeItem), typeof(UIEvent)).GetComponent<NGUIUpgradeItem>().system = i;
        }
        for (int i = 1; i <= 4; i++)
        {
            GameObject item = Make("level_item_" + i, menu.level_panel.transform, typeof(NGUILevelItem));
            item.GetComponent<NGUILevelItem>().num = i;
            Buttons(item, "level_button");
        }
        // Ids below 6 go to the first recharge panel and the rest to the second: id 7 gives
        // "pay_7" under recharge_2_panel, with a purchase_bg button.
        foreach (int id in new[] { 0, 1, 2, 6, 7, 8 })
        {
            GameObject item = Make("pay_" + id, (id < 6 ? menu.recharge_1_panel : menu.recharge_2_panel).transform, typeof(NGUIPurchaseItem));
            item.GetComponent<NGUIPurchaseItem>().id = id;
            Buttons(item, "purchase_bg");
        }
        menu.video_reward_panel.AddComponent<NGUIVideoReward>();
        menu.statement_panel.AddComponent<NGUIStatementPanel>();
        menu.register_panel.AddComponent<NGUIFlagInfoPanel>();
        menu.rank_bonus_panel.AddComponent<NGUIRankBonusPanel>();
        menu.alone_panel.AddComponent<NGUIAlonePanel>();

        // The harbour behind the menu: a crane running on its rail, and one that only turns.
        CamerSimulate crane = Make("crane", null, typeof(CamerSimulate)).GetComponent<CamerSimulate>();
        crane.move = true;
        crane.time = 1;
        // The rails have no parent, so they sit at the scene root, 20 apart along z.
        crane.left = Make("rail_left", null).transform;
        crane.left.position = new Vector3(0, 0, -10);
        crane.right = Make("rail_right", null).transform;
        crane.right.position = new Vector3(0, 0, 10);
        CamerSimulate arm = Make("crane_arm", null, typeof(CamerSimulate)).GetComponent<CamerSimulate>();
        // The arm has only its turning flag set, so it turns without moving.
        arm.xuanzhuan = true;
        arm.xuanzhuan_time = 1;
    }

    /// <summary>
    /// The player's ship is MainButton.ship_names[Ship - 1], the reverse of MyUtil.getNum: Ship 1
    /// gives the first name. One ally and two enemies with fixed names take ids 2 to 4.
    /// </summary>
    static void Battle(bool ai, bool freshman)
    {
        new GameObject("AudioManager").AddComponent<AudioManager>();
        GameObject root = new GameObject("UI Root");
        PlayingButton hud = root.AddComponent<PlayingButton>();
        Panels(root, hud, BattlePanels);
        GameController game = new GameObject("GameController").AddComponent<GameController>();
        game.ui = hud;
        game.ai = ai;
        game.freshman = freshman;
        // Game and HUD share the one CameraController.
        game.ca = hud.ca = new GameObject("Main Camera").AddComponent<CameraController>();
        hud.ship = game.player = Ship(MainButton.ship_names[MyEnvironment.GetInstance().Ship - 1], 1);
        game.allies = new[] { Ship("ship_dd_02", 2) };
        game.enemies = new[] { Ship("ship_bb_01", 3), Ship("ship_ca_03", 4) };

        Transform shoot = hud.shoot_panel.transform;
        hud.panel = new[] { hud.shoot_panel.GetComponent<UIPanel>() };
        // GameObject.Find only finds active objects; this one is found because shoot_panel starts
        // shown.
        hud.info_button = GameObject.Find("shoot_info_button");
        // Torpedo, fire and turn buttons take presses only; up, down and scroll also take drags.
        hud.yulei_button = Control("shoot_yulei_button", shoot, false);
        Control("shoot_fire_button", shoot, false);
        Control("shoot_left_button", shoot, false);
        Control("shoot_right_button", shoot, false);
        Control("shoot_up_button", shoot, true);
        Control("shoot_down_button", shoot, true);
        Control("scroll", shoot, true);
        hud.setting_panel.AddComponent<SettingPanel>().ui = hud;
        // The help pages keep their state when the help panel is shown; the HUD picks them.
        GameObject pages = Make("help_pages", hud.help_panel.transform, typeof(NotShow));
        hud.info_help = Make("info_help", pages.transform);
        hud.yulei_help = Make("yulei_help", pages.transform);
        // Both help pages start inactive.
        hud.info_help.active = hud.yulei_help.active = false;

        GameObject map = Make("minimap", root.transform);
        hud.shoot_ship = Make("shoot_ship", map.transform, typeof(UISprite), typeof(UIAnchor), typeof(UIStretch));
        hud.box_icon = Make("box_icon", map.transform, typeof(UISprite), typeof(UIAnchor));
        hud.cam = Make("cam", map.transform, typeof(UIAnchor)).GetComponent<UIAnchor>();
        hud.hp_text = Make("hp_text", root.transform, typeof(UILabel), typeof(hp));
        hud.xuetiao_item = Make("xuetiao_item", root.transform, typeof(NGUIXuetiaoItem));
        hud.danji_xuetiao = Make("danji_xuetiao", root.transform, typeof(NGUIXuetiaoItem));
        hud.xuetiao = Make("xuetiao", root.transform, typeof(UISprite), typeof(SpriteScroll)).GetComponent<UISprite>();
        hud.gear = Make("gear", shoot, typeof(UIAnchor), typeof(UISprite)).GetComponent<UIAnchor>();
        // Four gear values, placed evenly from -0.3 to 0.3.
        hud.gears = new[] { -0.3f, -0.1f, 0.1f, 0.3f };
        hud.been_attacked = Make("been_attacked", root.transform, typeof(TweenAlpha), typeof(UISprite)).GetComponent<TweenAlpha>();
        hud.conditions = new Condition[4];
        for (int i = 0; i < hud.conditions.Length; i++)
        {
            hud.conditions[i] = Make("condition_" + i, shoot, typeof(Condition), typeof(UISprite)).GetComponent<Condition>();
        }
        hud.yulei = Make("yulei", shoot, typeof(Condition), typeof(UISprite)).GetComponent<Condition>();
        hud.players = new NGUIPlayerItem[6];
        for (int i = 0; i < hud.players.Length; i++)
        {
            hud.players[i] = Make("player_" + i, root.transform, typeof(NGUIPlayerItem)).GetComponent<NGUIPlayerItem>();
        }
        hud.a = Color.green;
        hud.b = new Color(1, 1, 0, 1);
        hud.c = hud.e = Color.red;
        hud.d = hud.tiandan = Color.white;

        if (freshman)
        {
            // Twelve tutorial objects under the UI root, of which only the first starts active.
            game.tu = new GameObject[12];
            for (int i = 0; i < game.tu.Length; i++)
            {
                game.tu[i] = Make("tu_" + i, root.transform);
                game.tu[i].active = i == 0;
            }
            Buttons(root, "skip");
            game.cam_freshman = Make("intro_camera", null, typeof(CamFreshman)).GetComponent<CamFreshman>();
            // The intro camera starts at (0, 50, -100) and is given the game camera's transform as
            // t.
            game.cam_freshman.t = game.ca.transform;
            game.cam_freshman.transform.position = new Vector3(0, 50, -100);
        }

        // An explosion and a splash, handed back to the game when their time runs out.
        foreach (string effect in new[] { "baozha_effect", "shuihua_effect" })
        {
            Make(effect, null, typeof(BackToGame)).GetComponent<BackToGame>().time = 1;
        }
        TapView tap = Make("tap_view", root.transform, typeof(TapView)).GetComponent<TapView>();
        // Three tap views under the tap object.
        tap.views = new[] { Make("tap_0", tap.transform), Make("tap_1", tap.transform), Make("tap_2", tap.transform) };
    }

    static ShipController Ship(string name, int id)
    {
        // Ships are made without a parent, at the scene root.
        ShipController ship = Make(name, null, typeof(ShipController)).GetComponent<ShipController>();
        ship.id = id;
        // Ids spread the ships out: id 1 stands at (-50, 0, -60) and id 4 at (100, 0, 60).
        ship.transform.position = new Vector3(id * 50 - 100, 0, id * 40 - 100);
        for (int i = 0; i < 3; i++)
        {
            // Three turrets, made as children of the ship, are added to the ship's paokong.paotas.
            ship.paokong.paotas.Add(Make("paota_" + i, ship.transform, typeof(paota)).GetComponent<paota>());
        }
        return ship;
    }

    /// <summary>
    /// A control whose presses (and drags) go to the HUD; a button also takes clicks.
    /// </summary>
    static GameObject Control(string name, Transform parent, bool drag)
    {
        // Every control takes presses, and drags only when drag is true; the 100 by 50 box
        // collider gives it an area that can be hit.
        GameObject control = Make(name, parent, typeof(DragAndPress), typeof(UIEvent), typeof(BoxCollider));
        control.GetComponent<DragAndPress>().press = true;
        control.GetComponent<DragAndPress>().drag = drag;
        control.GetComponent<BoxCollider>().size = new Vector3(100, 50, 0);
        return control;
    }

    /// <summary>
    /// Each line "name: button button" makes a panel under root with its buttons and sets the
    /// script's field of that name; a panel starts hidden unless its name starts with *.
    /// </summary>
    static void Panels(GameObject root, MonoBehaviour script, string[] lines)
    {
        foreach (string line in lines)
        {
            // "*shoot_panel: a b" splits into "*shoot_panel" and " a b"; "matching:" leaves an
            // empty button list.
            string[] parts = line.Split(':');
            string name = parts[0].TrimStart('*');
            GameObject panel = Make(name, root.transform, typeof(UIPanel));
            Buttons(panel, parts[1]);
            // The panel is shown or hidden after its buttons exist, so the state reaches them too.
            panel.SetActiveRecursively(parts[0].StartsWith("*"));
            // The panel goes into the script's field of the same name, or nowhere if the script
            // has none.
            Set(script, name, panel);
        }
    }

    static void Buttons(GameObject parent, string names)
    {
        // Removing empty entries drops the space after the colon and makes an empty list add no
        // buttons.
        foreach (string name in names.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
        {
            Make(name, parent.transform, typeof(UIEvent));
        }
    }

    /// <summary>
    /// A null parent leaves the object at the scene root; components are added in the order given.
    /// </summary>
    public static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var g = new GameObject(name);
        g.transform.parent = parent;
        foreach (Type t in components)
        {
            g.AddComponent(t);
        }
        return g;
    }

    static void Set(object script, string field, object value)
    {
        // GetField without flags finds only public fields, instance or static; a missing field is
        // ignored.
        FieldInfo f = script.GetType().GetField(field);
        if (f != null)
        {
            f.SetValue(script, value);
        }
    }

    /// <summary>
    /// Gives every unset GameObject or component field of a game script an object named after the
    /// field, below the script's object, and fills the new component's fields the same way.
    /// </summary>
    static void Fill(Component script)
    {
        // Scripts from other assemblies are left as they are.
        if (script.GetType().Assembly != typeof(MainButton).Assembly)
        {
            return;
        }
        foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            Type t = f.FieldType;
            // Fields that hold no GameObject or component, and fields already set, are skipped.
            if (!(t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) || (Object)f.GetValue(script) != null)
            {
                continue;
            }
            GameObject g = Make(f.Name, script.transform);
            if (t == typeof(GameObject))
            {
                f.SetValue(script, g);
                continue;
            }
            // A Transform cannot be added as a component, so the new object's own transform is
            // used.
            Component c = t == typeof(Transform) ? g.transform : g.AddComponent(t);
            f.SetValue(script, c);
            // The new component's own fields get objects the same way, one level further down.
            Fill(c);
        }
    }
}
