using Assets.Dependencies;
using Assets.Scripts.Events;
using UnityEngine;

namespace Assets.Scripts.Engine
{
    /// <summary>
    /// A MonoBehaviour service: the first access to Instance creates a GameObject carrying it. It survives
    /// scene loads; a Logout event destroys it unless it called DontDestroyAfterLogout.
    /// </summary>
    public class UnitySingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;
        private static bool _created;

        private bool _destroyAfterLogout = true;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return _instance;
            }
        }

        public static bool HasInstance()
        {
            return _instance != null;
        }

        /// <summary>
        /// True once an instance that existed has been destroyed (until a new one is made).
        /// </summary>
        public static bool WasDestroyed
        {
            get { return _created && _instance == null; }
        }

        /// <summary>
        /// Registers the instance, keeps it across scene loads and runs LateAwake. The Logout subscription
        /// comes after LateAwake, so a singleton that raises Logout there is not destroyed by its own event.
        /// </summary>
        private void Awake()
        {
            if (_instance != null && _instance != this)
            {
                Destroy(gameObject);
                return;
            }
            _instance = this as T;
            _created = true;
            DontDestroyOnLoad(gameObject);
            LateAwake();
            GlobalRoot.Instance.EventsManager.Subscribe(EventTypes.Logout, OnLogout);
        }

        protected virtual void LateAwake()
        {
        }

        /// <summary>
        /// Makes sure the instance exists; subclasses add their start-up work.
        /// </summary>
        public virtual void Init()
        {
        }

        protected void DontDestroyAfterLogout()
        {
            _destroyAfterLogout = false;
        }

        private void OnLogout(CustomObject data)
        {
            if (_destroyAfterLogout && _instance == this)
            {
                Destroy(gameObject);
            }
        }

        private void OnDestroy()
        {
            GlobalRoot.Instance.EventsManager.Unsubscribe(EventTypes.Logout, OnLogout);
            if (_instance == this)
            {
                _instance = null;
            }
        }
    }
}
