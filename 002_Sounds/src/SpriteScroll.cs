/*
 * Animates a UISprite's fill from its current value to a target over interval seconds. changeNum
 * starts or retargets the animation, setNum jumps without animating, and Update interpolates
 * linearly.
 */
using UnityEngine;

public class SpriteScroll : MonoBehaviour
{
    UISprite pic;
    void Awake()
    {
        pic = GetComponent<UISprite>();
        if (pic == null)
        {
            // Removes this component when the object has no sprite to drive.
            Destroy(this);
        }
    }

    public void changeNum(float n)
    {
        if (target_num == n)
        {
            return;
        }
        target_num = n;

        // Retargeting mid-animation restarts from the value shown now rather than the old start,
        // so the bar does not jump back.
        if (time > 0)
        {
            num = now_num;
        }

        time = interval;
    }

    public void setNum(float n)
    {
        now_num = num = target_num = n;
        pic.fillAmount = n;
        time = 0;
    }

    public float interval = 1;
    public float num;
    public float target_num;

    private float time;

    public float now_num = 0;

    void Update()
    {
        if (time > 0)
        {
            time -= Time.deltaTime;

            if (time <= 0)
            {
                time = 0;
                now_num = num = target_num;
                pic.fillAmount = num;
                return;
            }
            // Example: with interval 1, going from 1 to 0.5, after 0.25 s the fill is 0.875.
            now_num = Mathf.Lerp(num, target_num, (interval - time) / interval);
            pic.fillAmount = now_num;
        }
    }
}
