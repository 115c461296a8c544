// Stand-in for UnityEngine.Events: UnityAction and UnityEvent, the persistent calls the inspector gives an event (the
// host's `set`), then the listeners added from code, called in the order they were added.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>Serialized as Unity serializes it: an instantiated copy gets its own event, its calls' targets in the copy.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        readonly List<Object> targets = new List<Object>();
        readonly List<string> methods = new List<string>();

        /// <summary>The inspector's part: a public method of target, with the event's argument or none, called by each Invoke.</summary>
        public void AddPersistentListener(Object target, string methodName)
        {
            if (Array.TrueForAll(target.GetType().GetMethods(), m => m.Name != methodName))
                throw new ArgumentException(target.GetType().Name + " has no public method " + methodName);
            targets.Add(target);
            methods.Add(methodName);
        }

        protected void InvokePersistent(Type[] argument, object[] values)
        {
            for (int i = 0; i < targets.Count; i++)
            {
                Type type = targets[i].GetType();
                MethodInfo method = type.GetMethod(methods[i], argument) ?? type.GetMethod(methods[i], Type.EmptyTypes);
                method.Invoke(targets[i], method.GetParameters().Length == 0 ? null : values);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            InvokePersistent(Type.EmptyTypes, null);
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0) { InvokePersistent(new[] { typeof(T0) }, new object[] { arg0 }); }
    }
}
