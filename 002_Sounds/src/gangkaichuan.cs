using UnityEngine;

/// <summary>
/// The menu's harbour ship; juli is the camera's distance to it.
/// </summary>
public class gangkaichuan : MonoBehaviour
{
    public float juli;
}
