using UnityEngine;

namespace yX.UI
{
    /// <summary>
    /// Marks a control whose presses and drags its listener takes.
    /// </summary>
    public class DragAndPress : MonoBehaviour
    {
        public bool press;
        public bool drag;
    }
}
