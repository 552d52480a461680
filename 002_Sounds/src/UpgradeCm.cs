using UnityEngine;

/// <summary>
/// The menu camera: move() goes to the upgrade view of the shown ship (cams[0]) and, called again,
/// back to where it was.
/// </summary>
public class UpgradeCm : MonoBehaviour
{
    public Transform[] cams;

    private bool moved;
    private Vector3 position;
    private Vector3 angles;

    public void move()
    {
        if (!moved)
        {
            position = transform.position;
            angles = transform.eulerAngles;
            transform.position = cams[0].position;
            transform.eulerAngles = cams[0].eulerAngles;
        }
        else
        {
            transform.position = position;
            transform.eulerAngles = angles;
        }
        moved = !moved;
    }
}
