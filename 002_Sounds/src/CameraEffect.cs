using UnityEngine;

/// <summary>
/// The camera's effect over a ship the player does not own yet.
/// </summary>
public class CameraEffect : MonoBehaviour
{
    public void On()
    {
        enabled = true;
    }

    public void Close()
    {
        enabled = false;
    }
}
