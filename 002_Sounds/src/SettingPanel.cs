/*
 * Settings overlay hooks: opening it records real time and shows a pause ad, plus a feature view
 * once the match has started. Closing or destroying it hides them.
 */
using UnityEngine;

public class SettingPanel : MonoBehaviour {


    void OnEnable()
    {
        Debug.Log("+++ load Setting panel");

        // Real time keeps advancing while Time.timeScale is 0, which the settings panel can set in
        // AI mode.
        openRealTime = Time.realtimeSinceStartup;
        AdVedioCallBack.Instance.showPauseAd();
        // The feature view is shown only after PlayingButton.GameStart has run.
        if (ui.start)
        {
            testAndroid.showFeatureview();
        }
    }

    public PlayingButton ui;

    void OnDisable()
    {
        testAndroid.hideFeatureview();
        AdVedioCallBack.Instance.stopShowPasueAd();
    }

    void OnDestroy()
    {
        testAndroid.hideFeatureview();
    }

    public float openRealTime = 0.0F;

	void Update () {

	}
}
