using UnityEngine;

/// <summary>
/// A damage number over a ship; it shows for show_time seconds, then removes itself.
/// </summary>
public class hp : MonoBehaviour
{
    public float show_time = 1;

    private float left;

    public void go(Transform t)
    {
        transform.position = t.position;
        left = show_time;
        gameObject.SetActiveRecursively(true);
    }

    void Update()
    {
        left -= Time.deltaTime;
        if (left <= 0)
        {
            Destroy(gameObject);
        }
    }
}
