// Stand-in for the Java class com.offsdk.OffSdkApi of the Android ad SDK (an ad service): it prints what it would show.
using com.unity3d.player;
using UnityEngine;

namespace com.offsdk
{
    public class OffSdkApi
    {
        static string handle;

        public static void init(Activity activity) { Debug.Log("ad sdk: init"); }
        public static void setHandleName(Activity activity, string name) { handle = name; }
        public static void showFullAd(Activity activity, string type) { Debug.Log("ad sdk: full-screen ad " + type); }

        /// <summary>The video is reported watched ("1") to the handle.</summary>
        public static void showVideo(Activity activity, string type)
        {
            Debug.Log("ad sdk: video ad " + type);
            UnityPlayer.UnitySendMessage(handle, "handleResult", "1");
        }

        public static void showExitDialog(Activity activity, string text) { Debug.Log("ad sdk: dialog \"" + text + "\""); }
        public static void showAlertDialog(string text) { Debug.Log("ad sdk: toast \"" + text + "\""); }
    }
}
