using System.Collections.Generic;
using Saber.Scenes;
using UnityEngine;

namespace yX.UI
{
    /// <summary>
    /// Receives the clicks of the buttons below it and keeps the history of the panels it opened.
    /// </summary>
    public class UIButtonListenner : MonoBehaviour
    {
        protected SceneManager sceneManager;

        private List<GameObject> opened = new List<GameObject>();

        public virtual void Awake()
        {
            sceneManager = SceneManager.GetInstance();
        }

        /// <summary>
        /// True when the click was handled here.
        /// </summary>
        public virtual bool ButtonClick(UIEvent button)
        {
            return false;
        }

        public void on(GameObject g)
        {
            g.SetActiveRecursively(true);
            opened.Remove(g);
            opened.Add(g);
        }

        public void off(GameObject g)
        {
            if (g != null)
            {
                g.SetActiveRecursively(false);
                opened.Remove(g);
            }
        }

        /// <summary>
        /// Hides the latest opened panel that is still shown.
        /// </summary>
        public void back()
        {
            for (int i = opened.Count - 1; i >= 0; i--)
            {
                GameObject g = opened[i];
                opened.RemoveAt(i);
                if (g != null && g.active)
                {
                    g.SetActiveRecursively(false);
                    return;
                }
            }
        }
    }
}
