using UnityEngine;

/// <summary>
/// The kill icon; go() shows it for show_time seconds.
/// </summary>
public class DestroyIcon : MonoBehaviour
{
    public float show_time = 1.5f;

    private float left;

    public void go()
    {
        left = show_time;
        gameObject.SetActiveRecursively(true);
    }

    void Update()
    {
        left -= Time.deltaTime;
        if (left <= 0)
        {
            gameObject.SetActiveRecursively(false);
        }
    }
}
