using UnityEngine;

/// <summary>
/// The warning shown near the border of the map. Has no members; it only marks objects as this component type.
/// </summary>
public class TimeToClose : MonoBehaviour
{
}
