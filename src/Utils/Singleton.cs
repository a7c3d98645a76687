/*
 * Keeps the first instance of each derived type that runs Awake across scene loads and destroys
 * the whole GameObject of any later duplicate.
 */
using UnityEngine;

namespace VallaTra.Utils
{
    public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        public static T Instance { get; private set; }

        /// <summary>
        /// Overrides must call base.Awake; it is the only place Instance is set.
        /// </summary>
        protected virtual void Awake()
        {
            if (Instance == null)
            {
                Instance = (T) this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }

    }
}
