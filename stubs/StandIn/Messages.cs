// Stand-in engine internals (not Unity API): finds Unity messages (Awake, Update, ...) by reflection as Unity does
// (any access modifier, declared on the script's class or a base class), cached per type; calls them catching and
// reporting exceptions; SendMessage/BroadcastMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    internal static class Messages
    {
        internal enum Kind { Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnApplicationQuit, OnApplicationPause, OnApplicationFocus, Count }

        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<Type, MethodInfo[]> s_Tables = new Dictionary<Type, MethodInfo[]>();
        static readonly Dictionary<(Type, string), MethodInfo[]> s_ByName = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Table(Type t)
        {
            lock (s_Tables)
            {
                if (s_Tables.TryGetValue(t, out var table)) return table;
                table = new MethodInfo[(int)Kind.Count];
                for (int k = 0; k < (int)Kind.Count; k++)
                {
                    var kind = (Kind)k;
                    Type[] sig = kind == Kind.OnApplicationPause || kind == Kind.OnApplicationFocus ? new[] { typeof(bool) } : Type.EmptyTypes;
                    table[k] = FindMethod(t, kind.ToString(), sig);
                }
                s_Tables[t] = table;
                return table;
            }
        }

        static MethodInfo FindMethod(Type t, string name, Type[] sig)
        {
            for (var cur = t; cur != null && cur != typeof(MonoBehaviour) && cur != typeof(ScriptableObject) && cur != typeof(object); cur = cur.BaseType)
            {
                var m = cur.GetMethod(name, Flags, null, sig, null);
                if (m != null && !m.IsGenericMethodDefinition) return m;
            }
            return null;
        }

        /// <summary>Every method of that name on the type or its bases (most derived first).</summary>
        static MethodInfo[] MethodsNamed(Type t, string name)
        {
            lock (s_ByName)
            {
                if (s_ByName.TryGetValue((t, name), out var ms)) return ms;
                var list = new List<MethodInfo>();
                for (var cur = t; cur != null && cur != typeof(object); cur = cur.BaseType)
                    foreach (var m in cur.GetMethods(Flags))
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
                ms = list.ToArray();
                s_ByName[(t, name)] = ms;
                return ms;
            }
        }

        internal static bool Has(Object target, Kind kind) => Table(target.GetType())[(int)kind] != null;

        internal static void Call(Object target, Kind kind, params object[] args)
        {
            var m = Table(target.GetType())[(int)kind];
            if (m == null) return;
            var result = Invoke(m, target, args.Length == 0 ? null : args);
            if (kind == Kind.Start && result is IEnumerator e && target is MonoBehaviour mb)
                Scheduler.StartCoroutine(mb, e);
        }

        /// <summary>Calls a parameterless method by name if the object has one (ScriptableObject messages).</summary>
        internal static void CallPlain(Object target, string name)
        {
            var m = FindMethod(target.GetType(), name, Type.EmptyTypes);
            if (m != null) Invoke(m, target, null);
        }

        internal static object Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Engine.ReportException(e);
                return null;
            }
        }

        static MethodInfo PickReceiver(Type t, string name, object value)
        {
            MethodInfo zero = null;
            foreach (var m in MethodsNamed(t, name))
            {
                var ps = m.GetParameters();
                if (ps.Length == 1)
                {
                    var pt = ps[0].ParameterType;
                    if (value == null ? !pt.IsValueType || Nullable.GetUnderlyingType(pt) != null : pt.IsInstanceOfType(value))
                        return m;
                }
                else if (zero == null) zero = m;
            }
            return zero;
        }

        static bool Deliver(Component c, string name, object value)
        {
            var m = PickReceiver(c.GetType(), name, value);
            if (m == null) return false;
            Invoke(m, c, m.GetParameters().Length == 1 ? new[] { value } : null);
            return true;
        }

        internal static void SendMessage(GameObject go, string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (go.activeInHierarchy || go.m_IsAsset)
                foreach (var c in go.m_Components.ToArray())
                    if (c is MonoBehaviour && !c.m_Destroyed && Deliver(c, methodName, value)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        internal static void BroadcastMessage(GameObject go, string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var c in World.ComponentsInChildren(go, typeof(MonoBehaviour), false))
                if (Deliver(c, methodName, value)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        /// <summary>For StartCoroutine(string): calls the named method and returns its enumerator.</summary>
        internal static IEnumerator CallForEnumerator(MonoBehaviour mb, string name, object value)
        {
            var m = PickReceiver(mb.GetType(), name, value);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + name + "' couldn't be started!");
                return null;
            }
            return Invoke(m, mb, m.GetParameters().Length == 1 ? new[] { value } : null) as IEnumerator;
        }

        /// <summary>For Invoke/InvokeRepeating: calls a parameterless method by name.</summary>
        internal static void CallByName(MonoBehaviour mb, string name)
        {
            var m = FindMethod(mb.GetType(), name, Type.EmptyTypes);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            Invoke(m, mb, null);
        }
    }
}
