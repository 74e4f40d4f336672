// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour: components on a GameObject, enabled flag, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject Owner;

        public GameObject gameObject
        {
            get { return Owner; }
        }

        public Transform transform
        {
            get { return Owner == null ? null : Owner.transform; }
        }

        public override string name
        {
            get { return Owner == null ? base.name : Owner.name; }
            set
            {
                if (Owner == null)
                {
                    base.name = value;
                }
                else
                {
                    Owner.name = value;
                }
            }
        }

        public string tag
        {
            get { return Owner.tag; }
            set { Owner.tag = value; }
        }

        public bool CompareTag(string value)
        {
            return Owner.CompareTag(value);
        }

        public T GetComponent<T>()
        {
            return Owner.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return Owner.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return Owner.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return Owner.GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return Owner.GetComponentInChildren<T>(includeInactive);
        }

        public Component GetComponentInChildren(Type type)
        {
            return Owner.GetComponentInChildren(type, false);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return Owner.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Owner.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return Owner.GetComponentInParent<T>();
        }

        public T[] GetComponentsInParent<T>()
        {
            return Owner.GetComponentsInParent<T>();
        }

        public void SendMessage(string methodName)
        {
            Owner.SendMessage(methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            Owner.SendMessage(methodName, value);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Owner.SendMessage(methodName, value, options);
        }
    }

    public class Behaviour : Component
    {
        internal bool EnabledField = true;
        internal bool Awoken;
        internal bool Started;

        public bool enabled
        {
            get { return EnabledField; }
            set
            {
                if (EnabledField == value)
                {
                    return;
                }
                EnabledField = value;
                if (Owner != null && Owner.activeInHierarchy && Awoken)
                {
                    EngineLoop.CallLifecycle(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return EnabledField && Owner != null && Owner.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineLoop.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = EngineLoop.CallByName(this, methodName, value) as IEnumerator;
            if (routine == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            Coroutine c = StartCoroutine(routine);
            if (c != null)
            {
                c.MethodName = methodName;
            }
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            EngineLoop.StopCoroutines(this, c => c == routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            EngineLoop.StopCoroutines(this, c => c.Routine == routine);
        }

        public void StopCoroutine(string methodName)
        {
            EngineLoop.StopCoroutines(this, c => c.MethodName == methodName);
        }

        public void StopAllCoroutines()
        {
            EngineLoop.StopCoroutines(this, c => true);
        }

        /// <summary>
        /// Runs the delayed call as a coroutine, so StopCoroutine and StopAllCoroutines cancel it,
        /// and it cannot start on an inactive object. In Unity, Invoke is kept apart from
        /// coroutines and is cancelled with CancelInvoke.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            StartCoroutine(InvokeLater(methodName, time));
        }

        private IEnumerator InvokeLater(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            EngineLoop.CallByName(this, methodName, null);
        }
    }
}
