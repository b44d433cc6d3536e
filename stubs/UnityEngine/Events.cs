// Stand-in for the Unity engine (not Unity; written from src/'s calls): UnityEvent with the editor's persistent calls, and UnityAction.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Holds the persistent calls the editor would wire: a target's public method by name with fixed
    /// arguments. Instantiate copies them with targets and Object arguments remapped; runtime listeners
    /// are not copied.
    /// </summary>
    public abstract class UnityEventBase
    {
        class PersistentCall
        {
            public Object target;
            public string method;
            public object[] args;
        }

        List<PersistentCall> persistentCalls = new List<PersistentCall>();

        public void AddPersistentListener(Object target, string methodName, params object[] args)
        {
            persistentCalls.Add(new PersistentCall { target = target, method = methodName, args = args });
        }

        /// <summary>
        /// Calls each persistent call whose target is alive. Among the methods of that name taking as
        /// many arguments, the first the arguments fit is taken, else the first, with the arguments converted.
        /// </summary>
        protected void InvokePersistent()
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                if (!call.target)
                    continue;
                MethodInfo found = null;
                foreach (MethodInfo m in call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
                    if (m.Name == call.method && m.GetParameters().Length == call.args.Length && (found == null || !Fits(found, call.args) && Fits(m, call.args)))
                        found = m;
                if (found == null)
                    throw new MissingMethodException(call.target.GetType().Name, call.method);
                ParameterInfo[] ps = found.GetParameters();
                object[] args = new object[ps.Length];
                for (int i = 0; i < args.Length; i++)
                    args[i] = call.args[i] == null || ps[i].ParameterType.IsInstanceOfType(call.args[i]) ? call.args[i] : Convert.ChangeType(call.args[i], ps[i].ParameterType);
                found.Invoke(call.target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }

        static bool Fits(MethodInfo m, object[] args)
        {
            ParameterInfo[] ps = m.GetParameters();
            for (int i = 0; i < args.Length; i++)
                if (args[i] != null && !ps[i].ParameterType.IsInstanceOfType(args[i]))
                    return false;
            return true;
        }

        internal UnityEventBase Copy(Dictionary<object, Object> map)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (PersistentCall call in persistentCalls)
                copy.persistentCalls.Add(new PersistentCall { target = (Object)Object.CopyValue(call.target, map), method = call.method, args = (object[])Object.CopyValue(call.args, map) });
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        /// <summary>
        /// Persistent calls first, then the runtime listeners.
        /// </summary>
        public void Invoke()
        {
            InvokePersistent();
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }
}
