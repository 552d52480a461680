using UnityEngine;

/// <summary>
/// The battle camera: move turns it each frame, and p is 1 while aiming.
/// </summary>
public class CameraController : MonoBehaviour
{
    public Vector2 move;
    public float p;
    public float sensitivity = 0.1f;

    void Update()
    {
        transform.eulerAngles += new Vector3(-move.y, move.x, 0) * sensitivity;
    }

    public void Change()
    {
        p = p > 0 ? 0 : 1;
    }
}
