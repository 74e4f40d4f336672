// Stand-in for Unity's UnityEngine.Events: UnityEvent and UnityAction, the persistent calls (editor bindings) and the runtime listeners, invoked in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>Holds the runtime listeners. Invoking runs a snapshot, so a listener may add or remove listeners;
    /// a listener's exception goes to the caller (the event dispatch logs it, as in Unity).</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> _listeners = new List<Delegate>();
        private readonly List<PersistentCall> _persistent = new List<PersistentCall>();

        private class PersistentCall
        {
            public Type DelegateType;
            public Object Target;
            public System.Reflection.MethodInfo Method;
            public object[] Arguments;
        }

        /// <summary>A binding the scene or prefab holds (set in the editor): a method of a scene object, invoked before
        /// the runtime listeners and kept by Instantiate, pointed at the copy of its object.</summary>
        public void AddPersistentListener(Delegate call)
        {
            if (call != null && call.Target is Object)
            {
                _persistent.Add(new PersistentCall { DelegateType = call.GetType(), Target = (Object)call.Target, Method = call.Method });
            }
        }

        /// <summary>An editor binding with an argument set in the editor (on an event without parameters).</summary>
        public void AddPersistentListener<T>(UnityAction<T> call, T argument)
        {
            if (call != null && call.Target is Object)
            {
                _persistent.Add(new PersistentCall { DelegateType = typeof(UnityAction), Target = (Object)call.Target, Method = call.Method, Arguments = new object[] { argument } });
            }
        }

        internal void CopyPersistentListeners(UnityEventBase from, Func<object, object> map)
        {
            foreach (PersistentCall call in from._persistent)
            {
                _persistent.Add(new PersistentCall { DelegateType = call.DelegateType, Target = (Object)map(call.Target), Method = call.Method, Arguments = call.Arguments });
            }
        }

        protected void AddDelegate(Delegate call)
        {
            if (call != null)
            {
                _listeners.Add(call);
            }
        }

        protected void RemoveDelegate(Delegate call)
        {
            int index = _listeners.IndexOf(call);
            if (index >= 0)
            {
                _listeners.RemoveAt(index);
            }
        }

        protected Delegate[] Snapshot()
        {
            List<Delegate> calls = new List<Delegate>();
            foreach (PersistentCall call in _persistent)
            {
                PersistentCall bound = call;
                calls.Add(bound.Arguments == null
                    ? Delegate.CreateDelegate(bound.DelegateType, bound.Target, bound.Method)
                    : new UnityAction(() => bound.Method.Invoke(bound.Target, bound.Arguments)));
            }
            calls.AddRange(_listeners);
            return calls.ToArray();
        }

        public void RemoveAllListeners()
        {
            _listeners.Clear();
        }

    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public UnityEvent()
        {
        }

        public void AddListener(UnityAction call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveDelegate(call);
        }

        public void Invoke()
        {
            foreach (Delegate call in Snapshot())
            {
                ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public UnityEvent()
        {
        }

        public void AddListener(UnityAction<T0> call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveDelegate(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in Snapshot())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public UnityEvent()
        {
        }

        public void AddListener(UnityAction<T0, T1> call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction<T0, T1> call)
        {
            RemoveDelegate(call);
        }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate call in Snapshot())
            {
                ((UnityAction<T0, T1>)call)(arg0, arg1);
            }
        }
    }
}
