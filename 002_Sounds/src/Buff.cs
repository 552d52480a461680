using UnityEngine;

/// <summary>
/// A pick-up's effect on the ship. Has no members; it only marks objects as this component type.
/// </summary>
public class Buff : MonoBehaviour
{
}
