/*
 * Drives the main menu through scripted clicks, key presses, waits and fired KBEngine events, then
 * checks the panels shown, the MainButton status, labels, music, saved files and the recorded
 * Server.calls. Most tests begin with StartPlayer, and battle results are injected through Result,
 * which loads the Loading scene with a parameter table. Items reads a UITable's child names so
 * they can be compared with expected button lists. Each assertion follows an action in order, so
 * the waits between clicks decide which timed state the menu has reached when it is checked.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using KBEngine;
using Saber.Scenes;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Text of the pop_text label, where the menu's short messages appear in these tests, such as
    /// missing gold or a failed connection.
    /// </summary>
    static string Pop { get { return Get<UILabel>("pop_text").text; } }

    /// <summary>
    /// Current screen status held by MainButton.instance; tests compare it after each navigation
    /// step.
    /// </summary>
    static MainUIStatus Now { get { return MainButton.instance.now; } }

    /// <summary>
    /// Tests set defined properties on this entity, such as list_av, avatar_array and register,
    /// before the menu reads them.
    /// </summary>
    static Entity Player { get { return KBEngineApp.app.player(); } }

    /// <summary>
    /// Starts as a veteran player and closes the ads the menu shows.
    /// </summary>
    static void StartPlayer()
    {
        StartGame();
        Veteran();
        Run("key escape");
    }

    /// <summary>
    /// Returns the table's children in transform order with "(Clone)" removed, so instantiated
    /// buttons compare equal to their prefab names; an empty table gives an empty array.
    /// </summary>
    static string[] Items(UITable list)
    {
        Transform table = list.transform;
        var names = new List<string>();
        for (int i = 0; i < table.GetChildCount(); i++)
        {
            names.Add(table.GetChild(i).name.Replace("(Clone)", ""));
        }
        return names.ToArray();
    }

    /// <summary>
    /// A battle's result reaches the menu through the Loading scene, as the battle hands it on.
    /// </summary>
    static void Result(Dictionary<string, object> data)
    {
        SceneManager.GetInstance().SetSceneParams("Loading", new Hashtable { { "Scene", "test" }, { "Data", data } });
        Application.LoadLevel("Loading");
        Host.Wait(0.2f);
    }

    [Fact]
    public void APlainStartShowsTheMainPageAfterTheLoadingPanel()
    {
        // This start skips the veteran setup. The loading panel is still up at 0.9 s and gone by
        // 1.1 s, and then the main page shows ship_list_all rather than ship_list_dd.
        Host.Start(System.IO.Path.Combine(System.AppContext.BaseDirectory, "save"), false);
        Host.Wait(0.9f);
        Assert.True(Shown("loading_panel"));
        Host.Wait(0.2f);
        Assert.False(Shown("loading_panel"));
        Assert.Equal(MainUIStatus.MainPage, Now);
        Assert.True(Shown("main_panel") && Shown("ship_list_all") && !Shown("ship_list_dd"));
    }

    [Fact]
    public void APvpResultShowsTheStatementWithItsJingleAndBackGoesToTheMainPage()
    {
        StartPlayer();
        Result(new Dictionary<string, object> { { "win", 1 } });
        Host.Wait(1.1f);
        Assert.True(Shown("statement_panel"));
        Assert.Equal("VICTORY", Get<UILabel>("title").text);
        Assert.True(AudioManager.Instance.IsPlaying("Music_Win"));
        // This first close click comes before one second has passed and leaves the statement up.
        // After the wait, two clicks are needed before the main page returns.
        Click("statement_close");
        Assert.True(Shown("statement_panel"));
        Host.Wait(1);
        Click("statement_close", "statement_close");
        Assert.Equal(MainUIStatus.MainPage, Now);
    }

    [Fact]
    public void ASoloResultGoesBackThroughTheLevelScreenAndPromptsPvpOnceLevelFourIsDone()
    {
        StartPlayer();
        // With level 4 marked complete, a win with alone 4 opens the unlock prompt beside the
        // mission panel and leaves Env.pvp_yindao false. The failed result further down opens no
        // prompt.
        Env.getLevel(4).complete = 1;
        Result(new Dictionary<string, object> { { "alone", 4 }, { "1", true } });
        Host.Wait(1.1f);
        Assert.True(Shown("alone_panel") && Shown("pvp_unlock_panel"));
        Assert.Equal("MISSION COMPLETE", Get<UILabel>("result").text);
        Assert.True(AudioManager.Instance.IsPlaying("Music_Win"));
        Assert.False(Env.pvp_yindao);
        Host.Wait(2);
        // Closing goes in this order: the unlock prompt, then the AloneEnd screen, then the level
        // screen, then the main page.
        Click("unlock_close", "unlock_close");
        Assert.Equal(MainUIStatus.AloneEnd, Now);
        Click("alone_close");
        Assert.Equal(MainUIStatus.level, Now);
        Click("level_close");
        Assert.Equal(MainUIStatus.MainPage, Now);

        Result(new Dictionary<string, object> { { "alone", 4 }, { "1", false } });
        Host.Wait(1.1f);
        Assert.True(Shown("alone_panel") && !Shown("pvp_unlock_panel"));
        Assert.True(AudioManager.Instance.IsPlaying("Music_Fail"));
        Host.Wait(1);
        // From a failed result, the battle button loads the cao scene with Env.Level at 2.
        Click("battle_button");
        Host.Wait(0.3f);
        Assert.Equal("cao", Application.loadedLevelName);
        Assert.Equal(2, Env.Level);
    }

    [Fact]
    public void ScreensOpenAndGoBackThroughTheHistoryAndEmptyHistoryAsksToQuit()
    {
        StartPlayer();
        // Settings opens over the main panel, while each recharge screen replaces the main panel
        // and each other.
        Click("main_setting_button");
        Assert.True(Shown("settings_panel") && Shown("main_panel"));
        Click("settings_close", "main_money_1");
        Assert.True(Shown("recharge_1_panel") && !Shown("main_panel") && !Shown("settings_panel"));
        Click("main_money_2");
        Assert.True(Shown("recharge_2_panel") && !Shown("recharge_1_panel"));
        // An escape after a 0.2 s wait returns from Recharge_2 to Recharge_1, and an escape
        // straight after it leaves the status unchanged. From the main page, an escape opens the
        // quit panel instead.
        Run("wait 0.2", "key escape");
        Assert.Equal(MainUIStatus.Recharge_1, Now);
        Run("key escape");
        Assert.Equal(MainUIStatus.Recharge_1, Now);
        Click("recharge_1_close");
        Assert.Equal(MainUIStatus.MainPage, Now);
        Run("wait 0.2", "key escape");
        Assert.True(Shown("quit_panel"));
        Click("quit_close");

        // The ship info panel must be closed before a shop ship is chosen; choosing one opens
        // shop_2 without the info panel.
        Click("main_shop_button", "ship_info_button");
        Assert.True(Shown("ship_info_panel"));
        Click("ship_info_close", "shop_ship_03");
        Assert.True(!Shown("ship_info_panel") && Shown("shop_2_panel"));
        Click("shop_2_close");

        // While juhua is fired with true, the shop_1 close click is ignored. After it is fired
        // with false, the same click closes the panel.
        KBEngine.Event.fireOut("juhua", true);
        Click("shop_1_close");
        Assert.True(Shown("shop_1_panel"));
        KBEngine.Event.fireOut("juhua", false);
        Click("shop_1_close");
        Assert.False(Shown("shop_1_panel"));
    }

    [Fact]
    public void ShipListsComeFromTheSaveOrTheServerAndABoughtShipJoinsThem()
    {
        // The saved list holds five comma-separated entries, one of them empty. The empty entry
        // yields no button, so four buttons appear in save order.
        FileUtils.getInstance().WriteFile("ship_list", "ship_ca_01,ship_dd_02,,ship_bb_01,ship_sp_01");
        StartPlayer();
        Assert.Equal(new[] { "main_ship_1_01_button", "main_ship_1_08_button", "main_ship_112_button", "main_ship_116_button" }, Items(MainButton.instance.ship_list_all));
        // The bb filter swaps the visible table. The bb table holds two of the four ships, the dd
        // table holds one, and level_ship_list holds all four.
        Click("main_filter_bb");
        Assert.True(Shown("ship_list_bb") && !Shown("ship_list_all"));
        Assert.Equal(new[] { "main_ship_112_button", "main_ship_116_button" }, Items(MainButton.instance.ship_list_bb));
        Assert.Single(Items(MainButton.instance.ship_list_dd));
        Assert.Equal(4, Items(MainButton.instance.level_ship_list).Length);

        // Choosing a ship sets Env.Ship to 12 and swaps the shown model from ship_show_1 to
        // ship_show_12.
        Click("main_filter_all", "main_ship_112_button");
        Assert.Equal(12, Env.Ship);
        Assert.True(Shown("ship_show_12(Clone)") && !Shown("ship_show_1(Clone)"));

        // An add_ship event makes the ship current, marks it owned, appends it to the saved list
        // and resets the filter to all with its highlighted sprite. The tables are rebuilt only
        // after the short wait that follows.
        KBEngine.Event.fireOut("add_ship", "ship_dd_03");
        Assert.Equal(9, Env.Ship);
        Assert.Equal(1, Env.getShip("ship_dd_03").have);
        Assert.EndsWith(",ship_dd_03", FileUtils.getInstance().ReadFile("ship_list"));
        Assert.True(Shown("ship_list_all"));
        Assert.Equal("guangxiao_all", Get<UISprite>("main_filter_all").spriteName);
        Host.Wait(0.1f);
        Assert.Contains("main_ship_1_09_button", Items(MainButton.instance.ship_list_all).Select(n => n));
        Assert.Equal(2, Items(MainButton.instance.ship_list_dd).Length);
        // The dd table's parent panel stays at alpha 0 until the dd filter is chosen.
        UIPanel dd = MainButton.instance.ship_list_dd.transform.parent.GetComponent<UIPanel>();
        Assert.Equal(0, dd.alpha);
        Click("main_filter_dd");
        Assert.Equal(1, dd.alpha);
        // A refreshShipList event replaces the lists outright: the three new entries give three
        // buttons, and only one dd ship remains.
        KBEngine.Event.fireOut("refreshShipList", new List<string> { "ship_ca_02", "ship_dd_01", "ship_bb_03" });
        Host.Wait(0.1f);
        Assert.Equal(new[] { "main_ship_1_02_button", "main_ship_1_07_button", "main_ship_114_button" }, Items(MainButton.instance.ship_list_all));
        Assert.Single(Items(MainButton.instance.ship_list_dd));

        // On a fresh load of the test scene, the player's list_av property decides the list and
        // overwrites the saved file.
        Player.setDefinedProperty("list_av", new List<string> { "ship_bb_02" });
        Application.LoadLevel("test");
        Host.Wait(0.2f);
        Assert.Equal(new[] { "main_ship_113_button" }, Items(MainButton.instance.ship_list_all));
        Assert.Equal("ship_bb_02", FileUtils.getInstance().ReadFile("ship_list"));
    }

    [Fact]
    public void TheShopPreviewsAShipAndBuysItWithGoldOrSilver()
    {
        StartPlayer();
        // Previewing ship 01 and then closing shop_2 leaves shop_1 up with that model. Choosing
        // ship 07 swaps the model and leaves the camera effect enabled.
        Click("main_shop_button", "shop_ship_01", "shop_2_close");
        Assert.True(Shown("shop_1_panel") && Shown("ship_show_1(Clone)"));
        Click("shop_ship_07");
        Assert.True(Shown("shop_2_panel") && Shown("ship_show_7(Clone)") && !Shown("ship_show_1(Clone)"));
        Assert.True(Get<CameraEffect>("Main Camera").enabled);
        Click("shipinfo_quanjing");
        Assert.True(MainButton.instance.quanjing);
        // The first gold click only clears quanjing, and no server call is recorded.
        Click("ship_jinbi_button");
        Assert.False(MainButton.instance.quanjing);
        Assert.Empty(Server.calls);

        // With no gold, the click switches to Recharge_2 with a message and disables the camera
        // effect. With no silver, the silver button opens Recharge_1.
        Click("ship_jinbi_button");
        Assert.Equal(MainUIStatus.Recharge_2, Now);
        Assert.Equal("Don't have enough gold.", Pop);
        Assert.False(Get<CameraEffect>("Main Camera").enabled);
        Click("recharge_2_close", "recharge_2_close", "ship_yinbi_button");
        Assert.Equal(MainUIStatus.Recharge_1, Now);
        Assert.Equal("Don't have enough silver.", Pop);
        Click("recharge_1_close");
        // Once both cash values are set, both purchases go out: the gold button sends 1 and the
        // silver button sends 0 in buyShip.
        Env.Cash_1 = 6000;
        Env.Cash_2 = 60;
        Click("ship_jinbi_button", "ship_yinbi_button");
        Assert.Equal(new[] { "buyShip(ship_dd_01, 1)", "buyShip(ship_dd_01, 0)" }, Server.calls);

        // After Server.Drop, the same purchase shows the network failure message.
        Server.Drop();
        Click("ship_jinbi_button");
        Assert.Equal("Network connection failed!", Pop);
    }

    [Fact]
    public void UpgradeMovesTheCameraAndUpgradesTheChosenSystemWhenPaidFor()
    {
        StartPlayer();
        // Opening upgrade moves the main camera to (0, 5, -10). The recharge detour keeps it
        // there, and closing upgrade returns it to the origin.
        Click("main_upgrade_button");
        Assert.Equal(new Vector3(0, 5, -10), Find("Main Camera").transform.position);
        Click("system_2", "upgrade_button");
        Assert.Equal(2, Env.ChosedSystem);
        Assert.Equal(MainUIStatus.Recharge_1, Now);
        Assert.Equal("Don't have enough silver.", Pop);
        Click("recharge_1_close");
        Assert.Equal(new Vector3(0, 5, -10), Find("Main Camera").transform.position);
        // Three clicks follow: with 100 in Cash_1, then with system 2 at level 4, then after a
        // drop. Only one updateShip call is recorded, and the last click shows the network
        // message.
        Env.Cash_1 = 100;
        Click("upgrade_button");
        Env.getShip().ship_level[2] = 4;
        Click("upgrade_button");
        Server.Drop();
        Click("upgrade_button");
        Assert.Equal(new[] { "updateShip(1, 2)" }, Server.calls);
        Assert.Equal("Network connection failed!", Pop);
        Click("upgrade_close");
        Assert.Equal(Vector3.zero, Find("Main Camera").transform.position);
    }

    [Fact]
    public void FuelIsBoughtWithGoldOnTheRefillScreen()
    {
        StartPlayer();
        // With the connection dropped, the fuel tap shows the network message. 2.2 s later the
        // same tap reports that fuel is full, and only with Env.Energy at 3 does it open the slot
        // panel over the main panel.
        Server.Drop();
        Click("energy_bg");
        Assert.Equal("Network connection failed!", Pop);
        Host.Wait(2.2f);
        Click("energy_bg");
        Assert.Equal("Fuel is already filled!", Pop);
        Env.Energy = 3;
        Click("energy_bg");
        Assert.True(Shown("slot_panel") && Shown("main_panel"));
        Click("refill_button");
        Assert.Equal(MainUIStatus.Recharge_2, Now);
        Assert.Equal("Don't have enough gold.", Pop);
        Click("recharge_2_close");
        // With 7 in Cash_2, the refill sends buyEnergy and shows juhua until juhua is fired with
        // false.
        Env.Cash_2 = 7;
        Click("refill_button");
        Assert.True(Shown("juhua"));
        Assert.Equal(new[] { "buyEnergy()" }, Server.calls);
        KBEngine.Event.fireOut("juhua", false);

        // With level 4 complete and register set to 1, onBuySlot loads the ri scene.
        Env.getLevel(4).complete = 1;
        Player.setDefinedProperty("register", 1);
        KBEngine.Event.fireOut("onBuySlot");
        Host.Wait(0.2f);
        Assert.Equal("ri", Application.loadedLevelName);
    }

    [Fact]
    public void TheDailyBonusOpensOnceASessionAndIsTakenOrItsShipShown()
    {
        StartGame();
        // Once Freshman is cleared, the daily panel shows over the main panel within 0.1 s.
        Env.Freshman = false;
        Host.Wait(0.1f);
        Assert.True(Shown("daily_panel") && Shown("main_panel"));
        Click("get_daily_bonus");
        Assert.Equal(new[] { "getDailyBonus()" }, Server.calls);
        KBEngine.Event.fireOut("juhua", false);
        // After two close clicks, the panel stays hidden for at least 0.5 s. daily_button reopens
        // it, and chakan_Ship opens Shop_2 with shop_ship 7.
        Click("daily_close", "daily_close");
        Assert.False(Shown("daily_panel"));
        Host.Wait(0.5f);
        Assert.False(Shown("daily_panel"));
        Click("daily_button", "chakan_Ship");
        Assert.Equal(MainUIStatus.Shop_2, Now);
        Assert.Equal(7, Env.shop_ship);
    }

    [Fact]
    public void TheLevelScreenStepsScenesChoosesAShipAndStartsTheMission()
    {
        StartPlayer();
        // Left on the first scene keeps Env.scene at 0. Two right steps give level 9 and one left
        // step gives level 5, so each scene step moves four levels.
        Click("main_battle_button", "left_arrow");
        Assert.Equal(0, Env.scene);
        Click("right_arrow", "right_arrow");
        Assert.Equal(9, Env.Level);
        Click("left_arrow");
        Assert.Equal(5, Env.Level);
        Host.Wait(0.2f);
        // The item's first child receives OnClick directly. From level 5, level_item_4 sets level
        // 8.
        Find("level_item_4").transform.GetChild(0).gameObject.SendMessage("OnClick");
        Assert.Equal(8, Env.Level);
        Click("mission_ship_info");
        Assert.Equal(MainUIStatus.Shop_2, Now);
        Assert.Equal(3, Env.shop_ship);
        // The mission's ship info opens shop_2 for ship 3. After level_button, the same control
        // opens the ship chooser, and picking a ship returns to the level status.
        Click("shop_2_close", "level_button", "mission_ship_info");
        Assert.True(Shown("level_choose_panel"));
        Click("main_ship_1_01_button(Clone)");
        Assert.Equal(MainUIStatus.level, Now);
        // With Env.high false, the mission start loads Playing_Low.
        Env.high = false;
        Click("mission_start_button");
        Host.Wait(0.2f);
        Assert.Equal("Playing_Low", Application.loadedLevelName);
    }

    [Fact]
    public void PvpNeedsLevelFourAConnectionAnAvatarRegistrationAndFuel()
    {
        // Without the veteran setup, the PvP button loads the freshman scene, so the test reloads
        // the menu and runs that setup itself.
        StartGame();
        Click("main_pvp_button");
        Host.Wait(0.2f);
        Assert.Equal("freshman", Application.loadedLevelName);
        Application.LoadLevel("test");
        Host.Wait(1.2f);
        Veteran();
        Run("key escape");
        // The checks come in this order: level 1-4, then the connection, then avatar_array, where
        // an empty array leaves the main page, then registration.
        Click("main_pvp_button");
        Assert.Equal("COMPLETE LEVEL 1-4 TO UNLOCK", Pop);
        Env.getLevel(4).complete = 1;
        Server.Drop();
        Click("main_pvp_button");
        Assert.Equal("Network connection failed", Pop);
        Host.Wait(2.2f);
        Player.setDefinedProperty("avatar_array", new List<object>());
        Click("main_pvp_button");
        Assert.Equal(MainUIStatus.MainPage, Now);
        Player.setDefinedProperty("avatar_array", new List<object> { "captain" });
        Click("main_pvp_button");
        Assert.True(Shown("register_panel"));

        // Right, right, left leaves the flag at flag_1, and the register call carries the typed
        // name and index 1.
        Click("flag_select_button", "flag_right", "flag_right", "flag_left");
        Assert.True(Shown("flag_list"));
        Assert.Equal("flag_1", Get<UISprite>("flag").spriteName);
        Get<UILabel>("input").text = "bob";
        Click("name_input", "confirm_button");
        Assert.Equal(new[] { "register(bob, 1)" }, Server.calls);
        Player.setDefinedProperty("register", 1);
        // With Env.Energy at 1, onRegister opens BuySlot. With 2, the PvP button loads ri and sets
        // ClientApp.instance.game.
        Env.Energy = 1;
        KBEngine.Event.fireOut("onRegister");
        Assert.Equal(MainUIStatus.BuySlot, Now);
        Env.Energy = 2;
        Click("slot_close", "register_close", "main_pvp_button");
        Host.Wait(0.2f);
        Assert.Equal("ri", Application.loadedLevelName);
        Assert.True(ClientApp.instance.game);
    }

    [Fact]
    public void TheRankListAsksForAPlayerAndItsDialogsAndBonusOpen()
    {
        // These PlayerPrefs values make the rank bonus panel show at start with bonus 500 and rank
        // 3.
        PlayerPrefs.SetInt("RankBonus", 1);
        PlayerPrefs.SetInt("rank_bonus", 500);
        PlayerPrefs.SetInt("rank", 3);
        StartPlayer();
        Assert.True(Shown("rank_bonus_panel"));
        Assert.Equal("500", Get<UILabel>("bonus").text);
        Assert.Equal("3", Get<UILabel>("rank").text);
        // rank_item_2 requests player 102, and the OthersInfo event opens the info panel over the
        // rank panel.
        Click("rank_bonus_close", "rank_bonus_close", "main_rank_button", "rank_item_2");
        Assert.Equal(new[] { "getOthersInfo(102)" }, Server.calls);
        KBEngine.Event.fireOut("OthersInfo", new Dictionary<string, object>());
        Assert.True(Shown("others_info_panel") && Shown("rank_panel"));
        Click("others_info_close", "current_rank_button");
        Assert.True(Shown("rank_dialog_1"));
        Click("rank_dialog_1_close", "rank_tishi_button");
        Assert.True(Shown("rank_dialog_2"));
    }

    [Fact]
    public void RechargeItemsAndTheLimitedOfferArePaidFor()
    {
        StartPlayer();
        // Output captures console text; the recharge item prints an unpaid charge of 6 from the
        // pay SDK.
        Assert.Contains("pay sdk: charge 6, unpaid", Output(() => Click("main_money_2", "purchase_bg")));
        Click("recharge_2_close");
        // An offer time one hour before now_time, together with Env.Limited_show, opens the offer
        // panel within 0.1 s and clears the flag.
        Player.setDefinedProperty("limited_offer_time", (double)Player.getDefinedProperty("now_time") - 3600);
        Env.Limited_show = true;
        Host.Wait(0.1f);
        Assert.True(Shown("limited_panel") && Shown("main_panel"));
        Assert.False(Env.Limited_show);
        Click("limited_show");
        Assert.Equal(16, Env.shop_ship);
        Click("shop_2_close");
        // The offer buy prints an unpaid charge of 12 and shows juhua, and the unpaid charge adds
        // nothing to Env.chongzhi_list.
        Assert.Contains("pay sdk: charge 12, unpaid", Output(() => Click("limited_buy")));
        Assert.True(Shown("juhua"));
        Assert.Empty(Env.chongzhi_list);
    }

    [Fact]
    public void ADragOnTheHarbourTurnsTheCameraWithinItsLimitsAndEasesOut()
    {
        StartPlayer();
        Transform cm = MainButton.instance.cm;
        // A horizontal drag of 90 turns the yaw by 1 degree and leaves the pitch at 0. The turn
        // then coasts: after one second its speed is below 45 (squared, below 2025), and after six
        // seconds it is at most 1.
        Run("drag main_drag 90 0");
        Assert.Equal(1, cm.eulerAngles.y, 3);
        Assert.Equal(0, cm.eulerAngles.x);
        Host.Wait(1);
        Assert.True(MainButton.instance.velocity.sqrMagnitude < 90 * 90 / 4);
        Host.Wait(5);
        Assert.True(MainButton.instance.velocity.sqrMagnitude <= 1);
        float yaw = cm.eulerAngles.y;
        for (int i = 0; i < 30; i++)
        {
            // Thirty drags of +90 clamp the pitch at 352, which is -8 degrees, without changing
            // the yaw. 120 drags of -90 clamp it at 50.
            Run("drag main_drag 0 90");
        }
        Assert.Equal(352, cm.eulerAngles.x, 3);
        Assert.Equal(yaw, cm.eulerAngles.y);
        for (int i = 0; i < 120; i++)
        {
            Run("drag main_drag 0 -90");
        }
        Assert.Equal(50, cm.eulerAngles.x, 3);
    }

    [Fact]
    public void LowModeTogglesTheQuitDialogAfterHidingTheAds()
    {
        // Low mode builds only main_panel with two buttons, and the hierarchy text is checked
        // exactly.
        StartGame(low: true);
        Assert.Equal("scene test\nUI Root\n  main_panel\n    main_more\n    main_battle_button\n", Host.Tree());
        Assert.True(testAndroid.isAdsShowing());
        // The first escape only hides the ads, and the next one opens the quit panel.
        Run("key escape");
        Assert.False(testAndroid.isAdsShowing() || Shown("quit_panel"));
        Run("key escape");
        Assert.True(Shown("quit_panel"));
        Run("click quit_close");
        Assert.False(Shown("quit_panel"));
        // main_more, then escape, then quit_yes prints ExitGame.
        Assert.Contains("ExitGame", Output(() => Run("click main_more", "key escape", "click quit_yes")));
        Run("click main_battle_button", "wait 0.2");
        Assert.Equal("low_play", Application.loadedLevelName);
    }
}
