/*
 * Wraps static Java ad and payment classes through Unity's Android bridge behind a lazily created
 * singleton. The first access to Instance runs Init, which loads both Java classes and the current
 * activity, initialises them, fetches the activity window, and creates the two callback
 * GameObjects whose names it hands to the Java classes. Later calls forward to Java static methods
 * with the activity, and full-screen ads are skipped once the NoAds preference is nonzero. The
 * mask overlay is shown and hidden on the Android UI thread. MainBackListener maps the screen
 * being left to a full-screen ad type when returning to the game view.
 */
using System;
using UnityEngine;

public class Adunion4Unity
{
 
    private readonly string AdndroidAdPackageName = "com.offsdk.OffSdkApi";

    private readonly string UnityPlayerName = "com.unity3d.player.UnityPlayer";

    private readonly string AndroidPayClassName = "com.off.OffPaySdk2.OffPayApi";

    /// <summary>
    /// 当前级别下金币 类型1
    /// </summary>
    public int curLevelCoin1 = 0;

    /// <summary>
    /// 当前级别下金币 类型2
    /// </summary>
    public int curLevelCoin2 = 1;

    bool isShowMask = false;

    #region 单例处理

    private static Adunion4Unity mInstance;

    private AndroidJavaClass mAndroidAdClass;

    private AndroidJavaClass mAndroidPayClass;

    private AndroidJavaObject mAdnroidGameObj; //遮罩层

    private AndroidJavaObject mActivity;

    private AndroidJavaObject mWindow;

    public static Adunion4Unity Instance
    {
        get
        {
            if (mInstance == null)
            {
                // mInstance is assigned before Init runs, so the AdVedioCallBack coroutine started
                // during Init finds this same object when it fires and does not create a second
                // one.
                mInstance = new Adunion4Unity();
                mInstance.Init();
            }

            return mInstance;
        }
    }

    #endregion

    private void Init()
    {
        if (null == mAndroidAdClass)
        {
            mAndroidAdClass = new AndroidJavaClass(AdndroidAdPackageName);
        }
        if (null == mAndroidPayClass)
        {
            mAndroidPayClass = new AndroidJavaClass(AndroidPayClassName);
        }

        if (null == mActivity)
        {
            using (var unityClass = new AndroidJavaClass(UnityPlayerName))
            {
                mActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
            }
        }

        if (mAndroidAdClass != null && mActivity != null)
        {
            mAndroidAdClass.CallStatic("init", mActivity);
        }

        //Pay初始化
        if (mAndroidPayClass != null && mActivity != null)
        {
            mAndroidPayClass.CallStatic("onCreate", mActivity);
        }

        if (mWindow == null && mActivity != null)
        {
            mWindow = mActivity.Call<AndroidJavaObject>("getWindow");
        }

        // The object is named before its name goes to SetHandleName. AddComponent then runs the
        // component's Awake, which registers it as Instance and keeps it across scene loads.
        GameObject gameObj = new GameObject();
        gameObj.name = "AdVedioCallBack";
        SetHandleName(gameObj.name);
        gameObj.AddComponent<AdVedioCallBack>();
        GameObject payGameObj = new GameObject();
        payGameObj.name = "PayCallback";
        if (mAndroidPayClass != null)
        {
            mAndroidPayClass.CallStatic("setHandleName", payGameObj.name);
        }
        payGameObj.AddComponent<AdPayCallback>();
    }

    private void SetHandleName(String name)
    {
        mAndroidAdClass.CallStatic("setHandleName", mActivity, name);
    }

    public void ShowBanner(string position)
    {
    }

    public void CloseBanner()
    {
    }

    public void ShowTrueFullScreenAd(string type)
    {
        // AdPayCallback sets NoAds to 1 after a payid other than 0 or 6. From then on every
        // request here returns early, including the startup and idle ads.
        int isUnLease = PlayerPrefs.GetInt("NoAds", 0);
        if (isUnLease != 0)
        {
            return;
        }
        Debug.Log("+++ ShowFullScreenAd: " + type);
        mAndroidAdClass.CallStatic("showFullAd", mActivity, type);
    }

    public void ShowFullScreenAd(string type)
    {
    }

    public void ShowVideoAd(string type)
    {
        Debug.Log("+++ ShowVideoAd: " + type);
        mAndroidAdClass.CallStatic("showVideo", mActivity, type);
    }

    public void MoreGame()
    {
    }

    public void ExitGame()
    {
        if (mAndroidAdClass != null)
        {
            Debug.Log("+++ ExitGame: ");
            mAndroidAdClass.CallStatic("showExitDialog", mActivity, "Are you sure exit game?");
        }
    }

    public void ShowMaskLogo()
    {
        // isShowMask turns repeated ShowMaskLogo calls into no-ops until CloseMaskLogo clears it,
        // so only one UI-thread post is made per show or hide.
        if (!isShowMask)
        {
            isShowMask = true;
            mActivity.Call("runOnUiThread", new AndroidJavaRunnable(ShowMask));
        }
    }

    private void ShowMask()
    {
        // The SimpleView is built on the UI thread the first time it is needed and then reused for
        // later shows and hides.
        if (null == mAdnroidGameObj)
        {
            mAdnroidGameObj = new AndroidJavaObject("com.lt.simpleimage.SimpleView", mActivity);
        }

        if (mAdnroidGameObj != null)
        {
            mAdnroidGameObj.Call("Show",mWindow);
        }
    }

    private void HideMask()
    {
        if (null == mAdnroidGameObj)
        {
            mAdnroidGameObj = new AndroidJavaObject("com.lt.simpleimage.SimpleView", mActivity);
        }

        if (mAdnroidGameObj != null)
        {
            mAdnroidGameObj.Call("Hide",mWindow);
        }
    }

    public void CloseMaskLogo()
    {
        if (isShowMask)
        {
            isShowMask = false;
            mActivity.Call("runOnUiThread", new AndroidJavaRunnable(HideMask));
        }
    }

    public void Toast(String msg)
    {
        Debug.Log("+++ Show Toast:" + msg);
        mAndroidAdClass.CallStatic("showAlertDialog", msg);
    }

    public void Pay(int payid, string payStr)
    {
        if (mAndroidPayClass != null)
        {
            Debug.Log("+++ pay id: " + payid);
            mAndroidPayClass.CallStatic("doCharge", payid,payStr);
        }
    }

    public void Pay(int payid)
    {
        // The single-argument overload sends a fixed "+++" as payStr.
        Pay(payid,"+++");
    }

    public void RewardGive()
    {
        // The cash values are stored as strings and parsed to int here; RewardGive only logs them
        // and changes nothing.
        int indexCash1 = int.Parse(PlayerPrefs.GetString("cash_1", "0"));
        Debug.Log("+++ Cash1 now is: " + indexCash1);

        int indexCash2 = int.Parse(PlayerPrefs.GetString("cash_2", "0"));
        Debug.Log("+++ Cash2 now is: " + indexCash2);
    }

    public void MainBackListener(MainUIStatus nowState, MainUIStatus nextState)
    {
        Debug.Log("+++ " + nowState + " Back To: " + nextState);
        // Only returns to UI_GameView can show an ad. For example, going from UI_More back to
        // UI_GameView calls ShowTrueFullScreenAd("17"), while UI_Blocker and unlisted screens show
        // nothing.
        switch (nextState)
        {
            case MainUIStatus.UI_GameView:

                //打开插屏全屏
                switch (nowState)
                {
                    case MainUIStatus.UI_LeaderboardEx:
                        ShowTrueFullScreenAd("15");
                        break;

                    case MainUIStatus.UI_More:
                        ShowTrueFullScreenAd("17");
                        break;

                    case MainUIStatus.UI_PersonalInfo:
                        ShowTrueFullScreenAd("18");
                        break;

                    case MainUIStatus.UI_ChallengeEntry:
                        ShowTrueFullScreenAd("16");
                        break;

                    case MainUIStatus.UI_DuelEntry:
                        ShowTrueFullScreenAd("19");
                        break;
                    case MainUIStatus.UI_Blocker:
                        break;

                }

                break;

            default:

                //其它返回
                break;
        }
    }
}
