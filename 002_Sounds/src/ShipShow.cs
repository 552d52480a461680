using UnityEngine;

/// <summary>
/// A ship shown in the menu; cams are its upgrade camera views.
/// </summary>
public class ShipShow : MonoBehaviour
{
    public Transform[] cams;
}
