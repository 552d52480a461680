using UnityEngine;

/// <summary>
/// A turret of a ship. Has no members; it only marks objects as this component type.
/// </summary>
public class paota : MonoBehaviour
{
}
