/*
 * Counts down time seconds from each enable; once it reaches zero, each Update passes this object
 * to GameController's addBaozha or addShuihua, chosen by whether its name contains baozha or
 * shuihua.
 */
using UnityEngine;

public class BackToGame : MonoBehaviour
{
    public float time;
    float tt;
	// Use this for initialization
	void OnEnable () {
        tt = time;
    }
	
	// Update is called once per frame
	void Update () {
        tt -= Time.deltaTime;
        if (tt <= 0)
        {
            if (name.Contains("baozha"))
            {
                GameController.instance.addBaozha(gameObject);
            }
            if (name.Contains("shuihua"))
            {
                GameController.instance.addShuihua(gameObject);
            }
        }	
	}
}
