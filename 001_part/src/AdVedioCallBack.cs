/*
 * Holds a one-shot callback for video ad results and runs an idle timer that shows full-screen
 * ads. handleResult parses the result as an int and, on 1, invokes and clears the callback
 * registered by SetCallback. showPauseAd starts a five-second timer that Update checks each frame.
 * When the timer expires, a type "11" full-screen ad is requested and the timer stops, while any
 * touch restarts it. Awake also schedules a type "10" full-screen ad one second after startup.
 */
using System;
using System.Collections;
using UnityEngine;

public class AdVedioCallBack : MonoBehaviour
{
    private bool canStartStopWatch;
    private float realStartTime = 0f;

    void Awake()
    {
        Debug.Log("+++AdVedioCallBack Awake: ");
        StartCoroutine(ShowFirstAd());

        mInstance = this;
        canStartStopWatch = false;
        mInstance = this;
        DontDestroyOnLoad(this.gameObject);
    }
    
    private Action callback;

    private static AdVedioCallBack mInstance;

    public static AdVedioCallBack Instance
    {
        get
        {
            return mInstance;
        }
    }

    public void handleResult(string result)
    {
        Debug.Log("+++AdVedioCallBack handleResult: " + result);
        if (!string.IsNullOrEmpty(result))
        {
            int resultNum = int.Parse(result);
            if (resultNum == 1) {
                Debug.Log("+++AdVedioCallBack");
                if (callback != null)
                {
                    callback();
                    callback = null;
                }
            }
        }
    }

    public void SetCallback(Action action)
    {
        callback = action;
    }

    IEnumerator ShowFirstAd()
    {
        Debug.Log("+++ Show First FullScreenAd After 1.0 Second ...");
        yield return new WaitForSeconds(1);
        Adunion4Unity.Instance.ShowTrueFullScreenAd("10");
    }

    IEnumerator ShowForeverBanner()
    {
        yield return new WaitForSeconds(2);
        Adunion4Unity.Instance.ShowBanner("8");
    }


    public void showPauseAd()
    {
        Debug.Log("+++ 5 second clocking Start");
        // realtimeSinceStartup ignores Time.timeScale, so the countdown keeps running while the
        // game is paused.
        realStartTime = Time.realtimeSinceStartup;
        canStartStopWatch = true;
    }

    public void stopShowPasueAd()
    {
        Debug.Log("+++ Stop Clocking");
        canStartStopWatch = false;
    }

    public void restartStopWatch()
    {
        stopShowPasueAd();
        showPauseAd();
    }

    void Update()
    {
        if (canStartStopWatch)
        {
            if (Time.realtimeSinceStartup - realStartTime >= 5)
            {
                canStartStopWatch = false;
                Adunion4Unity.Instance.ShowTrueFullScreenAd("11");
            }
            // The touch check comes after the expiry check, so a touch in the same frame as expiry
            // restarts the timer, and the ad can come again after another five idle seconds.
            if (Input.touchCount > 0)
            {
                restartStopWatch();
            }
        }
    }
}
