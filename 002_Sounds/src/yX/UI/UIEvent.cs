using UnityEngine;

namespace yX.UI
{
    /// <summary>
    /// On every button: a click asks the listeners in its parents, nearest first, until one handles it.
    /// </summary>
    public class UIEvent : MonoBehaviour
    {
        void OnClick()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                UIButtonListenner listener = t.GetComponent<UIButtonListenner>();
                if (listener != null && listener.ButtonClick(this))
                {
                    return;
                }
            }
        }
    }
}
