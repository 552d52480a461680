// Stand-in for the Java class com.off.OffPaySdk2.OffPayApi of the Android pay SDK (a billing service): every charge answers unpaid.
using com.unity3d.player;
using UnityEngine;

namespace com.off.OffPaySdk2
{
    public class OffPayApi
    {
        static string handle;

        public static void onCreate(Activity activity) { Debug.Log("pay sdk: init"); }
        public static void setHandleName(string name) { handle = name; }

        public static void doCharge(int payid, string payStr)
        {
            Debug.Log("pay sdk: charge " + payid + ", unpaid");
            UnityPlayer.UnitySendMessage(handle, "handleResult", "0," + payid + "," + payStr);
        }
    }
}
