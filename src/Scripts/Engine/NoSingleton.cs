/*
 * Generic base for a MonoBehaviour kept as one static instance per type T. The first component to
 * run Awake becomes the instance and runs LateAwake, and later copies destroy their whole
 * GameObject at once. Reading Instance before any exists logs an error but still creates a new
 * GameObject with a T attached.
 */
using UnityEngine;

namespace Assets.Scripts.Engine
{
    public class NoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        /// <summary>
        /// Each closed type NoSingleton&lt;T&gt; has its own static fields, so every T has a
        /// separate instance.
        /// </summary>
        private static T instance = null;
        private static object lockObject = new object();

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObject)
                    {
                        // The second check inside the lock stops two threads that both saw null
                        // from creating two objects.
                        if (instance == null)
                        {
                            Debug.LogError("Creating of nosingletons is not allowed");
                            {
                                GameObject obj = new GameObject("Singleton: " + typeof(T).ToString());
                                instance = obj.AddComponent<T>();
                            }
                        }
                    }
                }
                return instance;
            }
        }

        public static bool WasDestroyed { get; private set; }

        public void Awake()
        {
            // Unity's bool conversion is also false for a destroyed object, so a destroyed
            // instance is replaced by the next one to wake.
            if (!instance)
            {
                instance = GetComponent<T>();
                LateAwake();
            }
            else
            {
                DestroyImmediate(gameObject);
            }
        }

        private void OnDestroy()
        {
            WasDestroyed = true;
        }

        protected virtual void LateAwake()
        {
        }

        public static bool HasInstance()
        {
            return instance != null;
        }
    }
}
