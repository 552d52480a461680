using UnityEngine;

/// <summary>
/// Marks an object whose children keep their state when PlayingButton shows its parent. Has no members; it only marks objects as this component type.
/// </summary>
public class NotShow : MonoBehaviour
{
}
