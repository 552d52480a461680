/*
 * Animates a label's integer. changeNum sets a target, Update lerps from the start value over
 * interval seconds and writes the label each frame, and setNum jumps there at once.
 */
using UnityEngine;

/// <summary>
/// Counts its label's number toward a target over interval seconds, as SpriteScroll does for a fill.
/// </summary>
public class NumScroll : MonoBehaviour
{
    public UILabel label;
    public float interval = 1;

    private int num;
    private int target_num;
    private int now_num;
    private float time;

    public void changeNum(int n)
    {
        if (target_num == n)
        {
            return;
        }
        target_num = n;
        if (time > 0)
        {
            // Retargeting in the middle of a count restarts from the shown value, so the label
            // never jumps back.
            num = now_num;
        }
        time = interval;
    }

    public void setNum(int n)
    {
        now_num = num = target_num = n;
        label.text = "" + n;
        time = 0;
    }

    void Update()
    {
        if (time > 0)
        {
            time -= Time.deltaTime;
            if (time <= 0)
            {
                time = 0;
                now_num = num = target_num;
            }
            else
            {
                // The cast truncates: counting from 0 to 100 with 0.25 of 1 second left, it shows
                // 75.
                now_num = (int)Mathf.Lerp(num, target_num, (interval - time) / interval);
            }
            label.text = "" + now_num;
        }
    }
}
