using Saber.Constant;
using UnityEngine;

/// <summary>
/// The game's facade over the ad and pay part.
/// </summary>
public static class testAndroid
{
    private static bool ads_showing;

    public static void showAds()
    {
        Adunion4Unity.Instance.ShowBanner("8");
        ads_showing = true;
    }

    public static void hideAds()
    {
        Adunion4Unity.Instance.CloseBanner();
        ads_showing = false;
    }

    public static bool isAdsShowing()
    {
        return ads_showing;
    }

    /// <summary>
    /// The SDK has no query for it, so a video is taken as ready.
    /// </summary>
    public static bool isVideoReady()
    {
        return true;
    }

    /// <summary>
    /// A watched video fires "OnVideoReward" with the video type.
    /// </summary>
    public static void ShowVideo()
    {
        int type = MyEnvironment.GetInstance().VideoType;
        AdVedioCallBack.Instance.SetCallback(() => KBEngine.Event.fireOut("OnVideoReward", type));
        Adunion4Unity.Instance.ShowVideoAd("" + type);
    }

    public static void MoreGame()
    {
        Adunion4Unity.Instance.MoreGame();
    }

    public static void Exit()
    {
        Adunion4Unity.Instance.ExitGame();
    }

    /// <summary>
    /// A paid order is queued for ClientApp: the limited offer (12) as its own call, the others as
    /// "Recharge" with the pay id.
    /// </summary>
    public static void purchase(int id)
    {
        AdPayCallback.Instance.SetCallback((int payid) =>
            MyEnvironment.GetInstance().chongzhi_list.Add(payid == 12 ? "LimitedOfferBuy" : "" + payid));
        Adunion4Unity.Instance.Pay(id);
    }

    public static void showFeatureview()
    {
        Adunion4Unity.Instance.ShowMaskLogo();
    }

    public static void hideFeatureview()
    {
        Adunion4Unity.Instance.CloseMaskLogo();
    }

    public static void Rate()
    {
        Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
    }
}
