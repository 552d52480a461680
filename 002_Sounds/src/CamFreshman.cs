/*
 * Moves this camera over three seconds from its pose at the go() call to the pose of t, then calls
 * GameController's Next and destroys its own object.
 */
using UnityEngine;

public class CamFreshman : MonoBehaviour {

    public Transform t;
    Vector3 a, b, fa, fb;
    float time;
    bool start;
    public void go()
    {
        start = true;
        a = t.position;
        b = t.eulerAngles;
        fa = transform.position;
        fb = transform.eulerAngles;
        time = 3;
        // Shifts each start angle by 360 when it differs from the target by more than 180, so the
        // lerp takes the short way: start y 350 and target 10 become -10 to 10.
        if (Mathf.Abs(fb.x - b.x) > 180)
        {
            if (fb.x > b.x)
            {
                fb.x -= 360;
            }
            else
            {
                fb.x += 360;
            }
        }
        if (Mathf.Abs(fb.y - b.y) > 180)
        {
            if (fb.y > b.y)
            {
                fb.y -= 360;
            }
            else
            {
                fb.y += 360;
            }
        }
        if (Mathf.Abs(fb.z - b.z) > 180)
        {
            if (fb.z > b.z)
            {
                fb.z -= 360;
            }
            else
            {
                fb.z += 360;
            }
        }
    }
    void LateUpdate()
    {
        if (!start)
        {
            return;
        }
        if (time <= 0)
        {
            transform.position = a;
            transform.eulerAngles = b;
            GameController.instance.Next();
            Destroy(gameObject);

        }
        else
        {
            time -= Time.deltaTime;
            // Vector3.Lerp clamps its fraction, so the last frame cannot overshoot the target.
            transform.position = Vector3.Lerp(fa,a,(3-time)/3);
            transform.eulerAngles = Vector3.Lerp(fb, b, (3 - time) / 3);
        }
    }
}
