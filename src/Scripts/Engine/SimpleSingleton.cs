using System;

namespace Assets.Scripts.Engine
{
    /// <summary>
    /// A plain (non-MonoBehaviour) service: one instance per type, created on first access.
    /// </summary>
    public class SimpleSingleton<T> where T : class
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = (T)Activator.CreateInstance(typeof(T), true);
                }
                return _instance;
            }
        }

        public static bool HasInstance()
        {
            return _instance != null;
        }

        /// <summary>
        /// Called only to make sure the instance exists.
        /// </summary>
        public void EmptyMethodToCreateInstance()
        {
        }
    }
}
