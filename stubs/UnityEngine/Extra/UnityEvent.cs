// Stand-in for UnityEngine.Events' UnityAction and UnityEvent: the persistent calls a scene or prefab
// binds in the inspector (target component, public method, at most one argument), then the listeners
// added at run time, called in that order by Invoke (Button.onClick is one).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>One inspector binding: the target's public instance method, with its argument as text.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method;
        public string argument;
    }

    public class UnityEvent
    {
        List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        // A delegate field: the cloner leaves it out, so a clone starts with no run-time listeners.
        UnityAction m_Calls;

        public void AddListener(UnityAction call) { m_Calls += call; }

        public void RemoveListener(UnityAction call) { m_Calls -= call; }

        /// <summary>Removes the run-time listeners; the persistent calls stay (as in Unity).</summary>
        public void RemoveAllListeners() { m_Calls = null; }

        public int GetPersistentEventCount() => m_PersistentCalls.Count;

        public Object GetPersistentTarget(int index) => m_PersistentCalls[index].target;

        public string GetPersistentMethodName(int index) => m_PersistentCalls[index].method;

        /// <summary>The stand-in's own: the argument a persistent call passes, as text (null for none).</summary>
        public string GetPersistentArgument(int index) => m_PersistentCalls[index].argument;

        public void Invoke()
        {
            foreach (var call in m_PersistentCalls.ToArray())
            {
                if (call.target == null || string.IsNullOrEmpty(call.method)) continue;
                MethodInfo m = null;
                foreach (var candidate in call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
                    if (candidate.Name == call.method && candidate.GetParameters().Length == (call.argument == null ? 0 : 1)) { m = candidate; break; }
                if (m == null) { Debug.LogError("no public method " + call.method + " on " + call.target.GetType().Name); continue; }
                object[] args = call.argument == null ? new object[0] : new[] { ToArgument(call.argument, m.GetParameters()[0].ParameterType) };
                try { m.Invoke(call.target, args); }
                catch (TargetInvocationException e) when (e.InnerException != null) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
            UnityAction calls = m_Calls;
            if (calls != null) calls();
        }

        static object ToArgument(string text, Type type)
        {
            if (type == typeof(string)) return text;
            if (type.IsEnum) return Enum.Parse(type, text, true);
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
