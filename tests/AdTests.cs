/*
 * Checks how the game drives its ad and payment SDKs, mostly through what they print, which Output
 * captures. The first test drives Host itself to time the start-up ad. The others start from the
 * menu and then click through screens, call the callback objects' handleResult directly, or change
 * NoAds in PlayerPrefs.
 */
using UnityEngine;
using Xunit;

public class AdTests : GameTest
{
    [Fact]
    public void TheSdkStartsWithItsHandlesAndShowsTheFirstAdAfterASecond()
    {
        // Host.Start gets the same save folder that StartGame uses. Waiting 0.9 s stops short of
        // the start-up ad, and the next 0.2 s, 1.1 s in all, brings ad 10.
        string start = Output(() => { Host.Start(System.IO.Path.Combine(System.AppContext.BaseDirectory, "save"), false); Host.Wait(0.9f); });
        Assert.Contains("ad sdk: init", start);
        Assert.Contains("pay sdk: init", start);
        Assert.DoesNotContain("full-screen ad", start);
        Assert.Same(AdVedioCallBack.Instance, Get<AdVedioCallBack>("AdVedioCallBack"));
        Assert.Same(AdPayCallback.Instance, Get<AdPayCallback>("PayCallback"));
        Assert.Contains("full-screen ad 10", Output(() => Host.Wait(0.2f)));

        PlayerPrefs.SetInt("NoAds", 1);
        Assert.Equal("", Output(() => Adunion4Unity.Instance.ShowTrueFullScreenAd("11")));
        Assert.Contains("ad sdk: toast \"hi\"", Output(() => Adunion4Unity.Instance.Toast("hi")));
    }

    [Fact]
    public void BackToTheMainPageShowsTheAdOfTheScreenLeft()
    {
        StartGame();
        Veteran();
        // A rank_close click 0.15 s after opening leaves the panel up. Only the second click
        // leaves the screen and shows its ad, 15.
        Click("main_rank_button", "rank_close");
        Assert.True(Shown("rank_panel"));
        Assert.Contains("full-screen ad 15", Output(() => Click("rank_close")));
        Assert.Contains("full-screen ad 18", Output(() => Click("info_button", "info_close")));
        Assert.Contains("full-screen ad 16", Output(() => Click("main_battle_button", "level_close")));
        Assert.Contains("full-screen ad 13", Output(() => Run("wait 0.2", "key escape")));
        Assert.True(Shown("quit_panel"));
        Assert.Contains("ad sdk: dialog \"Are you sure exit game?\"", Output(() => Click("quit_yes")));
    }

    [Fact]
    public void AWatchedVideoRewardsByWhereItWasAsked()
    {
        StartGame();
        Click("main_video_button");
        Assert.Equal("Silver reward", Get<UILabel>("reward").text);
        Env.Energy = 5;
        Click("reward_close", "energy_bg", "slot_video");
        Assert.Equal("Fuel reward", Get<UILabel>("reward").text);

        int rewards = 0;
        AdVedioCallBack.Instance.SetCallback(() => rewards++);
        AdVedioCallBack.Instance.handleResult("0");
        AdVedioCallBack.Instance.handleResult("");
        Assert.Equal(0, rewards);
        // A repeated "1" runs the callback only once, and "0" or an empty result never runs it.
        AdVedioCallBack.Instance.handleResult("1");
        AdVedioCallBack.Instance.handleResult("1");
        Assert.Equal(1, rewards);
    }

    [Fact]
    public void TheSettingsPanelShowsThePauseAdAfterFiveUntouchedSeconds()
    {
        StartGame();
        StartLevel();
        string opened = Output(() => Click("shoot_setting_icon"));
        Assert.Contains("mask logo shown", opened);
        Assert.Equal(0, Time.timeScale);
        Host.Wait(4);
        // A touch restarts the count. 4.5 s after it, which is 8.5 s after opening, no ad has
        // shown. At 5.5 s after it ad 11 shows, and no second ad follows while the panel stays
        // open. All of this happens while Time.timeScale is 0.
        Run("touch");
        Assert.DoesNotContain("full-screen ad", Output(() => Host.Wait(4.5f)));
        Assert.Contains("full-screen ad 11", Output(() => Host.Wait(1)));
        Assert.DoesNotContain("full-screen ad", Output(() => Host.Wait(6)));
        Assert.Contains("mask logo hidden", Output(() => Click("shoot_setting_icon")));
        // Opening and closing the panel 0.15 s apart cancels the count.
        Click("shoot_setting_icon", "shoot_setting_icon");
        Assert.DoesNotContain("full-screen ad", Output(() => Host.Wait(6)));
    }

    [Fact]
    public void APurchaseIsQueuedOnlyWhenPaidAndOnlyTheOtherItemsTurnAdsOff()
    {
        StartGame();
        // purchase alone queues nothing. Only the paid result adds item 12: once, though the
        // result is repeated, as LimitedOfferBuy, and it sets NoAds. Item 0 is queued under its
        // number and leaves NoAds at 0.
        testAndroid.purchase(12);
        Assert.Empty(Env.chongzhi_list);
        AdPayCallback.Instance.handleResult("1,12,x");
        AdPayCallback.Instance.handleResult("1,12,x");
        Assert.Equal(new[] { "LimitedOfferBuy" }, Env.chongzhi_list);
        Assert.Equal(1, PlayerPrefs.GetInt("NoAds", 0));

        PlayerPrefs.SetInt("NoAds", 0);
        testAndroid.purchase(0);
        AdPayCallback.Instance.handleResult("1,0,x");
        Assert.Equal(0, PlayerPrefs.GetInt("NoAds", 0));
        Assert.Equal(new[] { "LimitedOfferBuy", "0" }, Env.chongzhi_list);
    }
}
