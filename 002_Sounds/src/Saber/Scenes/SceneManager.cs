using System.Collections.Generic;
using UnityEngine;

namespace Saber.Scenes
{
    /// <summary>
    /// Parameters handed from one scene to the next, kept by scene name.
    /// </summary>
    public class SceneManager
    {
        private static SceneManager instance;

        private Dictionary<string, object> scene_params = new Dictionary<string, object>();

        public static SceneManager GetInstance()
        {
            if (instance == null)
            {
                instance = new SceneManager();
            }
            return instance;
        }

        /// <summary>
        /// Keeps that very object, so a caller may still add to it.
        /// </summary>
        public void SetSceneParams(string scene, object pars)
        {
            scene_params[scene] = pars;
        }

        public object GetSceneParams(string scene)
        {
            object pars;
            return scene_params.TryGetValue(scene, out pars) ? pars : null;
        }

        public void RemoveSceneParams(string scene)
        {
            scene_params.Remove(scene);
        }

        public string CurrentSceneName()
        {
            return Application.loadedLevelName;
        }
    }
}
