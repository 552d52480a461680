/*
 * Plays battles through Host commands and checks the objects, HUD values and console output that
 * result. Solo levels come from the menu through StartLevel, PvP matches through StartMatch, which
 * loads the Loading scene directly, and the tutorial from the battle button for a player who is
 * still new. Host.Wait moves time between steps, so most asserts read state a set delay after an
 * action. KBEngine events such as addHP and onGameOver are raised directly with
 * KBEngine.Event.fireOut.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using KBEngine;
using Saber.Scenes;
using UnityEngine;
using Xunit;

public class BattleTests : GameTest
{
    /// <summary>
    /// Hud, Game and Ship are looked up again on every use because a test can load another level
    /// midway, as StartMatch does after StartLevel. Find returns only an active UI Root, else null.
    /// </summary>
    static PlayingButton Hud { get { return Find("UI Root").GetComponent<PlayingButton>(); } }

    static GameController Game { get { return GameController.instance; } }

    static ShipController Ship { get { return GameController.instance.player; } }

    /// <summary>
    /// A PvP match, entered as the menu enters it once its checks have passed.
    /// </summary>
    static void StartMatch()
    {
        StartGame();
        SceneManager.GetInstance().SetSceneParams("Loading", new Hashtable { { "Scene", "ri" } });
        Application.LoadLevel("Loading");
        Host.Wait(0.2f);
    }

    static GameObject[] Clones(string name)
    {
        // Copies are found by the (Clone) suffix across the subtrees of every root. The
        // GetComponentsInChildren overload used here skips inactive objects, so hidden or pooled
        // clones are not counted, and indexes follow a depth-first walk from each root.
        return Engine.Roots().SelectMany(r => r.GetComponentsInChildren<Transform>()).Where(t => t.name == name + "(Clone)").Select(t => t.gameObject).ToArray();
    }

    [Fact]
    public void ASoloLevelStartsPausedBehindItsMissionWithEveryShipOnTheMap()
    {
        StartGame();
        Veteran();
        Assert.Matches("play start_[01]", Output(() => { Click("main_battle_button", "mission_start_button"); Host.Wait(0.2f); }));
        Assert.Same(Ship, Hud.ship);
        Assert.Equal(0, Time.timeScale);
        // The level opens paused behind its mission info, with the first HUD panel disabled. The
        // escape below resumes it and swaps the two.
        Assert.True(Shown("mission_info") && !Hud.panel[0].enabled);
        Assert.Equal(new[] { Color.green, Color.green }, Game.ally_ships.Select(s => s.icon.GetComponent<UISprite>().color));
        Assert.Equal(new[] { "tubiao_zhanlie", "tubiao_xunyang" }, Game.enemy_ships.Select(s => s.icon.GetComponent<UISprite>().spriteName));
        Assert.Equal(Color.red, Game.enemy_ships[0].icon.GetComponent<UISprite>().color);
        Assert.Equal(new[] { "ship_dd_02", "ship_bb_01", "ship_ca_03" }, Clones("danji_xuetiao").Select(g => g.GetComponentsInChildren<UILabel>()[0].text));
        Run("key escape");
        Assert.Equal(1, Time.timeScale);
        Assert.True(!Shown("mission_info") && Hud.panel[0].enabled);
    }

    [Fact]
    public void TheControlsFireSteerShiftGearAndTurnTheCamera()
    {
        StartGame();
        StartLevel();
        // A held fire button fires once and sets reload to 0. 3.1 s later the still-held button
        // fires nothing; only a release and a fresh press play fire_2.
        Assert.Contains("play fire_1", Output(() => Run("press shoot_fire_button")));
        Assert.True(Ship.paokong.fire);
        Assert.Equal(0, Ship.paokong.reload);
        Host.Wait(3.1f);
        Assert.DoesNotContain("play fire", Output(() => Run("press shoot_fire_button")));
        Assert.Contains("play fire_2", Output(() => Run("release shoot_fire_button", "press shoot_fire_button")));
        Assert.Contains("play launchrocket", Output(() => Run("press shoot_yulei_button")));

        Run("press shoot_left_button");
        Assert.Equal(-1, Ship.move.x);
        Run("release shoot_left_button", "press shoot_right_button");
        Assert.Equal(1, Ship.move.x);
        Run("release shoot_right_button");
        Assert.Equal(0, Ship.move.x);

        // Gears shift by vertical drags on a pressed gear button. After pressing up, two 30-unit
        // drags leave gear 2. A drag made before pressing down is ignored, and of the two -40
        // drags after the press only the second brings gear 1.
        Run("press shoot_up_button", "drag shoot_up_button 0 30", "drag shoot_up_button 0 30");
        Assert.Equal(2, Ship.dang);
        Run("drag shoot_down_button 0 -40", "press shoot_down_button", "drag shoot_down_button 0 -40");
        Assert.Equal(2, Ship.dang);
        Run("drag shoot_down_button 0 -40");
        Assert.Equal(1, Ship.dang);
        Click("shoot_up_button", "shoot_up_button", "shoot_up_button", "shoot_down_button");
        Assert.Equal(2, Ship.dang);

        Transform camera = Game.ca.transform;
        // Yaw after each horizontal scroll drag of 30: 1 degree, then 5 after two more drags.
        // After a release, one drag gives 6. So the turn per drag grows while a drag lasts and
        // starts small again after a release.
        Run("drag scroll 30 0");
        Assert.Equal(1, camera.eulerAngles.y, 3);
        Run("drag scroll 30 0", "drag scroll 30 0");
        Assert.Equal(5, camera.eulerAngles.y, 3);
        Run("release scroll", "drag scroll 30 0");
        Assert.Equal(6, camera.eulerAngles.y, 3);
        Click("shoot_aim_button");
        Assert.Equal(1, Game.ca.p);
        Click("shoot_aim_button");
        Assert.Equal(0, Game.ca.p);

        Ship.hp = 0;
        Run("press shoot_left_button");
        Assert.Equal(0, Ship.move.x);
    }

    [Fact]
    public void TheHudShowsTheShipTheCrosshairTheTimerScoresAndTheMap()
    {
        StartGame();
        StartLevel();
        Assert.Equal(new Color(0.2f, 0.2f, 0.2f, 1), Hud.zhunxing.color);
        Click("shoot_aim_button");
        Assert.Equal(Color.green, Hud.zhunxing.color);
        Run("press shoot_fire_button");
        Assert.Equal(Hud.tiandan, Hud.zhunxing.color);
        Assert.Equal(0, Hud.zhunxing.fillAmount);

        // At hp 50, the label, the hit effect and colour b follow within 0.05 s. The bar's fill is
        // checked only after 1.1 s, by which time it reads 0.5.
        Ship.hp = 50;
        Host.Run("wait 0.05");
        Assert.Equal("HP:50/100", Hud.hp.text);
        Assert.True(Hud.been_attacked.enabled);
        Assert.Equal(Hud.b, Hud.xuetiao.color);
        Host.Wait(1.1f);
        Assert.Equal(0.5f, Hud.xuetiao.fillAmount, 3);
        Ship.hp = 20;
        Host.Wait(0.1f);
        Assert.Equal(Hud.c, Hud.xuetiao.color);

        Click("shoot_up_button", "shoot_up_button");
        Assert.Equal("30.0ft", Hud.speed.text);
        Assert.Equal("speed_button", Hud.gear.GetComponent<UISprite>().spriteName);
        Assert.Equal(Hud.gears[3], Hud.gear.relativeOffset.y);
        Click("shoot_down_button");
        Assert.Equal("dangwei02", Hud.gear.GetComponent<UISprite>().spriteName);
        // The kill count shows on a delay: 3 appears after 1.1 s, and 4 is still not shown 0.1 s
        // after the change but appears a second later.
        Ship.kills = 3;
        Host.Wait(1.1f);
        Assert.Equal("3", Hud.kills_txt.label.text);
        Ship.kills = 4;
        Host.Wait(0.1f);
        Assert.Equal("3", Hud.kills_txt.label.text);
        Host.Wait(1);
        Assert.Equal("4", Hud.kills_txt.label.text);

        // With time set to 95, reading 01:34 after a 0.05 s wait fits a countdown to 94.95 shown
        // in whole seconds as 1 minute 34.
        Game.time = 95;
        Game.s1 = 2;
        Game.s2 = 5;
        Host.Run("wait 0.05");
        Assert.Equal("01:34", Hud.time.text);
        Assert.Equal("2", Hud.tem1.text);
        Assert.Equal("5", Hud.tem2.text);
        // With 20 s left the timer blinks. Sixty samples taken 0.04 s apart cover 2.4 s, in which
        // the alpha must drop below 0.1 and rise above 0.9 again.
        Game.time = 20;
        var alphas = new List<float>();
        for (int i = 0; i < 60; i++)
        {
            Host.Run("wait 0.04");
            alphas.Add(Hud.time.alpha);
        }
        int fadedOut = alphas.FindIndex(a => a < 0.1f);
        Assert.True(fadedOut >= 0 && alphas.Skip(fadedOut).Any(a => a > 0.9f));
        // At least one sample after the drop must lie between 0.2 and 0.8 and be above the one
        // before it, so the timer fades back in rather than jumping. The range starts at fadedOut
        // + 1 with a count of 59 - fadedOut, so it ends at index 59 and i - 1 stays in the list.
        Assert.Contains(Enumerable.Range(fadedOut + 1, 59 - fadedOut), i => alphas[i] > 0.2f && alphas[i] < 0.8f && alphas[i] > alphas[i - 1]);

        // With the enemy at the origin and the camera at yaw 30, its minimap icon is expected at
        // offset (0.525, -0.525) and the minimap turned to 60 degrees about z.
        ShipItem enemy = Game.enemy_ships[0];
        enemy.ship.transform.position = Vector3.zero;
        Game.ca.transform.eulerAngles = new Vector3(0, 30, 0);
        Host.Run("wait 0.05");
        Assert.Equal(new Vector2(0.525f, -0.525f), enemy.icon.relativeOffset);
        Assert.Equal(60, Hud.cam.transform.localEulerAngles.z, 3);
        enemy.ship.detected = false;
        Host.Run("wait 0.05");
        Assert.False(enemy.icon.gameObject.active);
        enemy.ship.detected = true;
        enemy.ship.hp = 0;
        Host.Run("wait 0.05");
        Assert.False(enemy.icon.gameObject.active);
    }

    [Fact]
    public void DamageWithinAQuarterSecondShowsAsOneNumber()
    {
        StartGame();
        StartLevel();
        ShipController target = Game.enemies[0];
        // Hits of 40 and 25 on the same target 0.1 s apart merge into 65. The two addHP events for
        // an entity rendered by that target merge into 15 as a second number, and the first number
        // sits at the target's position.
        Hud.addHPAI(target, 40);
        Host.Wait(0.1f);
        Hud.addHPAI(target, 25);
        var entity = new Entity { id = 50, renderObj = target.gameObject };
        KBEngine.Event.fireOut("addHP", entity, 10);
        KBEngine.Event.fireOut("addHP", entity, 5);
        Host.Wait(0.3f);
        Assert.Equal(new[] { "65", "15" }, Clones("hp_text").Select(g => g.GetComponent<UILabel>().text));
        Assert.Equal(target.transform.position, Clones("hp_text")[0].transform.position);
        Host.Wait(1);
        Assert.Empty(Clones("hp_text"));
        // With settings open and the game paused, a new hit shows nothing; it appears as a single
        // number once settings closes.
        Click("shoot_setting_icon");
        Hud.addHPAI(target, 1);
        Host.Wait(0.3f);
        Assert.Empty(Clones("hp_text"));
        Click("shoot_setting_icon");
        Host.Wait(0.3f);
        Assert.Single(Clones("hp_text"));
    }

    [Fact]
    public void MinimapIconsAndBoxesComeFromTheirPoolsAndGoBack()
    {
        StartGame();
        StartLevel();
        UIAnchor marker = Hud.new_icon(0, "turrets");
        Assert.Same(marker.gameObject, Hud.cam.container);
        Assert.Equal(new Vector2(0.04f, 0.04f), marker.GetComponent<UIStretch>().relativeSize);
        var icons = new List<UIAnchor>();
        // After the marker and ten dd icons the pool is spent, so a bb request throws. ShipDestory
        // hides an icon, and the next request hands back that same object, recoloured red.
        for (int i = 0; i < 10; i++)
        {
            icons.Add(Hud.new_icon(1, "dd"));
        }
        Assert.Equal("tubiao_quzhu", icons[0].GetComponent<UISprite>().spriteName);
        Assert.ThrowsAny<System.Exception>(() => Hud.new_icon(2, "bb"));
        Hud.ShipDestory(icons[0].gameObject);
        Assert.False(icons[0].gameObject.active);
        Assert.Same(icons[0], Hud.new_icon(2, "bb"));
        Assert.Equal(Color.red, icons[0].GetComponent<UISprite>().color);

        // Boxes run out as well. One type 2 box, with sprite xiaotu_gongji and the first ally
        // icon's offset, plus nine type 4 boxes use them up. A type 1 request succeeds, as
        // xiaotu_yinbi, only after BoxDestory frees the first box.
        GameObject box = Hud.new_Box(2, Ship.gameObject);
        Assert.Equal("xiaotu_gongji", box.GetComponent<UISprite>().spriteName);
        Assert.Equal(Game.ally_ships[0].icon.relativeOffset, box.GetComponent<UIAnchor>().relativeOffset);
        for (int i = 1; i < 10; i++)
        {
            Hud.new_Box(4, Ship.gameObject);
        }
        Assert.ThrowsAny<System.Exception>(() => Hud.new_Box(1, Ship.gameObject));
        Hud.BoxDestory(box);
        Assert.Equal("xiaotu_yinbi", Hud.new_Box(1, Ship.gameObject).GetComponent<UISprite>().spriteName);
    }

    [Fact]
    public void SettingsHelpAndQuitPanelsCloseInTheirBackOrder()
    {
        StartGame();
        StartLevel();
        // Help replaces settings. Escape closes help and leaves timeScale at 1, and a second
        // escape reopens settings.
        Click("shoot_setting_icon");
        Assert.True(Shown("setting_panel"));
        Assert.Equal(0, Time.timeScale);
        Click("help");
        Assert.True(Shown("help_panel") && Shown("yulei_help") && !Shown("info_help") && !Shown("setting_panel"));
        Run("key escape");
        Assert.False(Shown("help_panel"));
        Assert.Equal(1, Time.timeScale);
        Run("key escape");
        Assert.True(Shown("setting_panel"));
        Click("shoot_setting_icon");
        Assert.False(Shown("setting_panel"));

        // In a match, quitting from settings replaces only settings, leaving time running and the
        // info panel open. Escape closes the info panel first, then the quit panel.
        StartMatch();
        Click("shoot_info_button");
        Assert.True(Shown("info_panel"));
        Click("shoot_setting_icon", "quit");
        Assert.True(Shown("quit_panel") && !Shown("setting_panel"));
        Assert.Equal(1, Time.timeScale);
        Run("key escape");
        Assert.True(Shown("quit_panel") && !Shown("info_panel"));
        Run("key escape");
        Assert.False(Shown("quit_panel"));
        Hud.matching.active = true;
        Run("key escape");
        Host.Wait(0.2f);
        Assert.Equal("test", Application.loadedLevelName);
    }

    [Fact]
    public void AMatchEndsWithItsResultInTheMenu()
    {
        StartMatch();
        // A lost match, win 0, opens the info panel, sets quit, disables the camera and zeroes the
        // time. After escape, the menu shows DEFEAT with Music_Fail 1.3 s later.
        KBEngine.Event.fireOut("onGameOver", new Dictionary<string, object> { { "win", 0 }, { "kills", 2 } });
        Assert.True(Shown("info_panel") && Game.quit && !Game.ca.enabled);
        Assert.Equal(0, Game.time);
        Run("key escape");
        Host.Wait(1.3f);
        Assert.Equal("DEFEAT", Get<UILabel>("title").text);
        Assert.True(AudioManager.Instance.IsPlaying("Music_Fail"));

        StartMatch();
        KBEngine.Event.fireOut("onBackToAccount", new Entity());
        Host.Wait(0.2f);
        Assert.Equal("test", Application.loadedLevelName);
    }

    [Fact]
    public void AWonSoloLevelIsCompletedQueuedRewardedAndShownInTheMenu()
    {
        StartGame();
        PlayerPrefs.SetString("cash_1", "120");
        PlayerPrefs.SetString("cash_2", "7");
        StartLevel();
        // Setting every enemy's hp to 0 wins the level. After quitting, nothing of the reward
        // prints in the first 1.3 s. Within 2.2 s more, the cash values stored above, ad 12 and
        // the alone panel follow.
        foreach (ShipController enemy in Game.enemies)
        {
            enemy.hp = 0;
        }
        Click("shoot_setting_icon", "quit");
        Assert.DoesNotContain("Cash1", Output(() => Host.Wait(1.3f)));
        string reward = Output(() => Host.Wait(2.2f));
        Assert.Contains("+++ Cash1 now is: 120", reward);
        Assert.Contains("+++ Cash2 now is: 7", reward);
        Assert.Contains("full-screen ad 12", reward);
        Assert.True(Shown("alone_panel"));
        Assert.Equal("LEVEL 1", Get<UILabel>("title").text);
        Assert.Equal("MISSION COMPLETE", Get<UILabel>("result").text);
        Assert.Equal(1, Env.getLevel(1).complete);
        Assert.Equal(new[] { "1" }, Env.wait_list);
        Assert.Equal("main_ship_1_01_button", MainButton.instance.ship_list_all.transform.GetChild(0).name);
    }

    [Fact]
    public void TheTutorialStepsOnThroughItsLocks()
    {
        StartGame();
        // Without Veteran, the battle button loads the freshman level on tip tu_0, which moves to
        // step 1 and tu_1 within 3.2 s.
        Click("main_battle_button");
        Host.Wait(0.2f);
        Assert.Equal("freshman", Application.loadedLevelName);
        Assert.True(Shown("tu_0"));
        Host.Wait(3.2f);
        Assert.Equal(1, Game.fresh_step);
        Assert.True(Shown("tu_1") && !Shown("tu_0") && !Shown("intro_camera"));

        // Steps gate the controls. At step 1, scroll does not turn the camera. At step 5, a left
        // press only advances to step 6, and from then on one drag turns the camera 1 degree.
        Transform camera = Game.ca.transform;
        Run("drag scroll 30 0");
        Assert.Equal(0, camera.eulerAngles.y);
        Game.fresh_step = 5;
        Run("press shoot_left_button");
        Assert.Equal(6, Game.fresh_step);
        Assert.Equal(0, Ship.move.x);
        Run("drag scroll 30 0");
        Assert.Equal(1, camera.eulerAngles.y, 3);
        // At step 9 with tu[4] shown, drags are blocked again until the aim click advances to step
        // 10. Escape stays in the freshman level.
        Game.fresh_step = 9;
        Game.tu[4].active = true;
        Run("drag scroll 30 0", "release scroll");
        Assert.Equal(1, camera.eulerAngles.y, 3);
        Click("shoot_aim_button");
        Assert.Equal(10, Game.fresh_step);
        Run("key escape");
        Assert.Equal("freshman", Application.loadedLevelName);
    }

    [Fact]
    public void ASkipDuringTheCameraFlightEndsTheTutorialOnItsRatePage()
    {
        StartGame();
        Click("main_battle_button");
        // Skip, clicked 0.5 s in during the camera flight, reaches step 11 within 4 s: the rate
        // panel replaces the tips and Freshman is cleared. The rate button prints an open command
        // and returns to the test level.
        Host.Wait(0.5f);
        Click("skip");
        Host.Wait(4);
        Assert.Equal(11, Game.fresh_step);
        Assert.True(Shown("rate_panel") && !Shown("tu_0") && !Shown("tu_1"));
        Assert.False(Env.Freshman);
        Assert.Contains("open market://details?id=", Output(() => Click("rate_button")));
        Host.Wait(0.2f);
        Assert.Equal("test", Application.loadedLevelName);
    }

    [Fact]
    public void BarsPlayersKillsAndTheDeathPanelFollowTheMatch()
    {
        StartGame();
        StartLevel();
        // A solo level clones three bars, and the second in Clones order shows enemies[0] at hp 25
        // as 0.25. Here Die(true) leaves the death panel inactive, unlike in the match below.
        Assert.Equal(3, Clones("danji_xuetiao").Length);
        Game.enemies[0].hp = 25;
        Host.Wait(0.1f);
        Assert.Equal(0.25f, Clones("danji_xuetiao")[1].GetComponent<NGUIXuetiaoItem>().bar.fillAmount);
        Hud.Die(true);
        Assert.False(Hud.die.active);

        StartMatch();
        Assert.Equal(5, Clones("xuetiao_item").Length);
        var ally = new Entity();
        ally.setDefinedProperty("name", "ann");
        var enemy = new Entity();
        enemy.setDefinedProperty("name", "bob");
        Hud.addPlayer(ally, true);
        Hud.addPlayer(enemy, false);
        Assert.Equal("ann", Hud.players[0].player_name.text);
        Assert.Equal("bob", Hud.players[3].player_name.text);
        // destroy_icon shows only when onKilled names this client's entity_id, and it is gone 1.6
        // s later.
        KBEngine.Event.fireOut("onKilled", KBEngineApp.app.entity_id + 1, 9);
        Assert.False(Shown("destroy_icon"));
        KBEngine.Event.fireOut("onKilled", KBEngineApp.app.entity_id, 9);
        Assert.True(Shown("destroy_icon"));
        Host.Wait(1.6f);
        Assert.False(Shown("destroy_icon"));
        KBEngine.Event.fireOut("KilledBy", "bob");
        Assert.Equal("killed by [ff0000]bob[-]", Hud.killed_by_txt.text);
        Hud.Die(true);
        Hud.aimShow(true);
        Assert.True(Hud.die.active && Shown("aim_panel"));
    }
}
