using UnityEngine;

namespace Jalrinor.Cs
{
    /// <summary>
    /// The first instance becomes Instance and is kept across scenes; a later one destroys its own
    /// GameObject.
    /// </summary>
    public class SingletonScript<TInstance> : MonoBehaviour where TInstance : SingletonScript<TInstance>
    {
        private static TInstance instance;

        public static TInstance Instance
        {
            get { return instance; }
        }

        public virtual void Awake()
        {
            if (instance == null)
            {
                instance = (TInstance)this;
                DontDestroyOnLoad(gameObject);
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }
        }
    }
}
