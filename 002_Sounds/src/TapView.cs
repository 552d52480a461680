/*
 * Tap feedback: a sequence of views played frame by frame at the tap point.
 */
using UnityEngine;
using System.Collections;

public class TapView : MonoBehaviour {

	void Awake () {
        // Starting count at the end keeps the first Update from playing anything; it just hides
        // all views and disables the component.
        count = views.Length;
	}


    public GameObject[] views;

    private int count;

    /// <summary>
    /// Converts a screen point to the NGUI camera's world space and flattens z to 0.
    /// </summary>
    public static Vector3 WorldToUI(Vector3 point)
    {
        Vector3 pos = UICamera.currentCamera.ScreenToWorldPoint(point);

        pos.z = 0;

        return pos;
    }

       private float time;

       /// <summary>
       /// Moves the effect to the tap and restarts it from views[0], re-enabling Update.
       /// </summary>
       public void move(Vector2 p)
    {
            transform.position = WorldToUI(p);

            time = 0;

            for (int i = 1; i < views.Length; i++)
            {
                views[i].SetActiveRecursively(false);
            }

            count = 0;

            this.enabled = true;

            views[0].SetActiveRecursively(true);
    }

    private System.Collections.IEnumerator doit(Vector2 p)
    {
        yield return 1;

    }

    public float jiange = 0.05f;

	/// <summary>
	/// Advances one view every jiange seconds. After the last view it hides all of them and
	/// disables itself until the next move call.
	/// </summary>
	void Update () {
        if (count >= views.Length)
        {
            this.enabled = false;

            for (int i = 0; i < views.Length; i++)
            {
                views[i].SetActiveRecursively(false);
            }

            return;
        }

        time += Time.deltaTime;
        int last_count = count;
        if (time > jiange)
        {
            time = 0;
            count++;
        }

        if (last_count != count)
        {
            views[last_count].SetActiveRecursively(false);
            // This bound skips activation once the sequence has passed the last view.
            if (count < views.Length)
            {
                views[count].SetActiveRecursively(true);
            }
        }
	}
}
