using UnityEngine;

namespace App.Scripts.Utility
{
    /// <summary>
    /// The scene's one instance of T, found on first use (and again once it is destroyed); null
    /// when the scene has none. Nothing is created here.
    /// </summary>
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        protected static T m_Instance;

        public static T Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = FindObjectOfType<T>();
                }

                return m_Instance;
            }
        }

        public virtual void OnDestroy()
        {
            if (m_Instance == this)
            {
                m_Instance = null;
            }
        }
    }
}
