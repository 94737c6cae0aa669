// Stand-in of the Unity engine: UnityEvent with persistent calls (what the editor wires, copied and
// retargeted by Instantiate) and runtime listeners (not copied).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> persistentCalls = new List<PersistentCall>();

        /// <summary>What the editor stores when a scene wires an event: target, method and an optional argument.</summary>
        public void AddPersistentCall(Object target, string methodName, object argument = null) =>
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });

        protected void InvokePersistent(object eventArg)
        {
            foreach (PersistentCall call in persistentCalls.ToList())
            {
                if (!call.target) continue;
                object arg = call.argument ?? eventArg;
                var method = Engine.FindMethod(call.target.GetType(), call.methodName, arg == null ? 0 : 1)
                    ?? Engine.FindMethod(call.target.GetType(), call.methodName, 0);
                if (method == null) { Debug.LogError("persistent call " + call.methodName + " not found"); continue; }
                Engine.Call(call.target, method, method.GetParameters().Length == 0 ? null : new[] { arg });
            }
        }

        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (PersistentCall c in persistentCalls)
                copy.persistentCalls.Add(new PersistentCall { target = (Object)Engine.MapArgument(c.target, map), methodName = c.methodName, argument = Engine.MapArgument(c.argument, map) });
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke()
        {
            InvokePersistent(null);
            foreach (UnityAction a in listeners.ToList()) Engine.Guard(() => a());
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg)
        {
            // Persistent calls get null instead of arg here, so they only see their stored
            // argument. In Unity, a persistent call wired as dynamic receives the value passed to
            // Invoke.
            InvokePersistent(null);
            foreach (UnityAction<T0> a in listeners.ToList()) Engine.Guard(() => a(arg));
        }
    }
}
