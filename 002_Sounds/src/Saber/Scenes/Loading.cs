using System.Collections;
using UnityEngine;

namespace Saber.Scenes
{
    /// <summary>
    /// The Loading scene: every scene change comes here with {"Scene": target, "Data": result}. The
    /// result becomes the target scene's params, then the target loads.
    /// </summary>
    public class Loading : MonoBehaviour
    {
        void Start()
        {
            SceneManager manager = SceneManager.GetInstance();
            Hashtable pars = (Hashtable)manager.GetSceneParams("Loading");
            manager.RemoveSceneParams("Loading");
            string scene = (string)pars["Scene"];
            if (pars["Data"] != null)
            {
                manager.SetSceneParams(scene, pars["Data"]);
            }
            Application.LoadLevel(scene);
        }
    }
}
