/*
 * Floating text that plays its scale tween immediately and starts its alpha tween after a
 * caller-given delay, restarting both on each show call.
 */
using UnityEngine;

public class PopText : MonoBehaviour {

	private TweenScale ts;
	private TweenAlpha ta;
	private UILabel label;

	void Awake () {
		ts = GetComponent<TweenScale>();
		ta = GetComponent<TweenAlpha>();
		label = GetComponent<UILabel>();
	}


	public void show(string s,float time)
	{
        ts.ResetToBeginning();
        ts.enabled = true;

		label.text = s;
		// The alpha tween starts after `time` seconds, so the text stays visible that long before
		// fading.
		ta.delay = time;
		ta.ResetToBeginning();
		ta.enabled = true;
	}

	void Update () {
	
	}
}
