/*
 * Parses a comma-separated payment result in handleResult and, when its first field is "1", passes
 * the second field as an int to the callback registered by SetCallback(Action<int>). It then
 * clears both callbacks, so each registration fires at most once. Awake stores the component as
 * the static Instance and keeps its GameObject across scene loads.
 */
using System;
using UnityEngine;

public class AdPayCallback : MonoBehaviour
{
    private Action<String> callback_Str = null;
    private Action<int> callback = null;

    void Awake()
    { 
        Debug.Log("+++AdPayCallback Awake: ");
        mInstance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    private static AdPayCallback mInstance;

    public static AdPayCallback Instance
    {
        get
        {
            return mInstance;
        }
    }

    public void handleResult(string result)
    {
        Debug.Log("+++AdPayCallback handleResult: " + result);
        if (!string.IsNullOrEmpty(result))
        {
            String[] results = result.Split(',');
            if (results[0].Equals("1"))
            {
                Debug.Log("+++AdPayCallback payid : " + results[1]);
                Debug.Log("+++AdPayCallback payStr : " + results[2]);
                if (callback != null)
                {
                    // Any payid other than "0" and "6" sets the NoAds flag, which
                    // ShowTrueFullScreenAd checks before showing any ad.
                    if (results[1] != "0" && results[1] != "6")
                    {
                        PlayerPrefs.SetInt("NoAds", 1);
                    }
                    callback(int.Parse(results[1]));
                    callback = null;
                    callback_Str = null;
                }
            }
        }
    }

    public void SetCallback(Action<String> action)
    {
        callback_Str = action;
    }

    public void SetCallback(Action<int> action)
    {
        callback = action;
    }
}
