/*
 * Gives each MonoBehaviour type T one shared instance. It is found in the scene on the first read
 * of Instance and cached in a static field, one per closed generic type.
 */
using UnityEngine;

namespace Assets.Scripts.Utils
{
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;
        protected Singleton()
        { }

        public static bool IsExist
        {
            get
            {
                return _instance != null;
            }
        }

        public static T Instance
        {
            get
            {
                CreateInstanceIfNeed();
                return _instance;
            }
            private set
            {
                _instance = value;
            }
        }

        protected virtual void Awake()
        {
            // Awake never assigns _instance, so a duplicate is destroyed only if Instance was read
            // before the duplicate woke.
            if (Singleton<T>.IsExist && Singleton<T>._instance != this)
            {
                Destroy(gameObject);
            }
        }

        private static void CreateInstanceIfNeed()
        {
            if (!IsExist)
            {
                CreateInstance();
            }
        }

        /// <summary>
        /// If no object of type T is in the scene, this logs an error and Instance returns null;
        /// the next read searches again.
        /// </summary>
        private static void CreateInstance()
        {
            Instance = FindObjectOfType<T>();
            if (Instance == null)
            {
                Debug.LogErrorFormat("Cannot find object {0} in scene", typeof(T).Name);
            }
        }
    }
}
