// Stand-in engine internals (not Unity API): Unity's serialization rules, shared by the Instantiate cloner and the
// prefab loader. A game script's field is serialized when it is public or [SerializeField], not static/const/readonly,
// not [NonSerialized], and of a serializable type (primitive, enum, string, UnityEngine.Object, engine struct,
// [Serializable] class/struct, or a List<>/array of those). Engine components of the stand-in copy all their fields.
using System;
using System.Collections;
using System.Collections.Generic;
#pragma warning disable SYSLIB0050
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    internal static class Serialization
    {
        internal const int MaxDepth = 10;
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Assembly s_StubAssembly = typeof(Object).Assembly;
        static readonly HashSet<Type> s_CoreBases = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform), typeof(object)
        };
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>True for types of the stand-ins (stubs/): all their fields are state, copied by the cloner.</summary>
        internal static bool IsStubType(Type t) => t.Assembly == s_StubAssembly;

        /// <summary>True for the stand-in's UnityEngine.* types: Unity serializes fields of these types.</summary>
        internal static bool IsEngineType(Type t) => t.Assembly == s_StubAssembly && t.Namespace != null && t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal);

        internal static bool IsSerializableClass(Type t)
            => (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsPrimitive && !t.IsEnum && t != typeof(string)
               && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface;

        internal static Type ListElement(Type t)
        {
            if (t.IsArray && t.GetArrayRank() == 1) return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        internal static bool IsSerializableType(Type t, bool allowList = true)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t == typeof(IntPtr) || t == typeof(object)) return false;
            var el = ListElement(t);
            if (el != null) return allowList && IsSerializableType(el, false);
            if (t.IsGenericTypeDefinition || t.IsInterface || t.IsAbstract) return false;
            if (IsEngineType(t)) return true;
            if (t.Assembly == typeof(object).Assembly) return false;
            return (t.Attributes & TypeAttributes.Serializable) != 0 && !(t.IsGenericType && t.GetGenericTypeDefinition().Namespace == "System.Collections.Generic");
        }

        /// <summary>The fields Unity would serialize for this type (engine types of the stand-in: all their own fields).</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out var fs)) return fs;
                var list = new List<FieldInfo>();
                var chain = new List<Type>();
                for (var cur = type; cur != null && !s_CoreBases.Contains(cur); cur = cur.BaseType) chain.Add(cur);
                chain.Reverse();
                foreach (var cur in chain)
                {
                    bool engine = IsStubType(cur);
                    foreach (var f in cur.GetFields(Declared))
                    {
                        if (f.IsStatic || f.IsLiteral) continue;
                        if (engine)
                        {
                            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                            list.Add(f);
                            continue;
                        }
                        if (f.IsInitOnly || f.IsNotSerialized) continue;
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                        if (f.IsDefined(typeof(CompilerGeneratedAttribute), false) && !f.IsDefined(typeof(SerializeField), true)) continue;
                        if (!IsSerializableType(f.FieldType)) continue;
                        list.Add(f);
                    }
                }
                fs = list.ToArray();
                s_Fields[type] = fs;
                return fs;
            }
        }

        /// <summary>Makes an instance without needing a public constructor (runs the parameterless one when there is one).</summary>
        internal static object New(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            var o = RuntimeHelpers.GetUninitializedObject(t);
            if (o is Object uo) uo.InitUninitialized();
            return o;
        }

        /// <summary>What Unity's deserialisation leaves in a serialized field that holds nothing: "" for strings,
        /// empty lists/arrays, a fresh instance for [Serializable] classes (null for object references).</summary>
        internal static object DefaultFor(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (ListElement(t) != null) return Activator.CreateInstance(t);
            if (depth < MaxDepth && IsSerializableClass(t) && !IsStubType(t))
            {
                var o = New(t);
                FillDefaults(o, depth + 1);
                return o;
            }
            return null;
        }

        /// <summary>Fills null serialized fields of a game object's data the way Unity's deserialisation would.</summary>
        internal static void FillDefaults(object target, int depth = 0)
        {
            if (target == null || depth > MaxDepth) return;
            var t = target.GetType();
            if (IsStubType(t)) return;
            foreach (var f in Fields(t))
            {
                var v = f.GetValue(target);
                if (v == null)
                {
                    var d = DefaultFor(f.FieldType, depth);
                    if (d != null) f.SetValue(target, d);
                }
                else if (!(v is Object) && IsSerializableClass(v.GetType()))
                {
                    FillDefaults(v, depth + 1);
                    if (v.GetType().IsValueType) f.SetValue(target, v);
                }
                else if (v is IList list && ListElement(f.FieldType) is Type el && IsSerializableClass(el))
                    foreach (var item in list) FillDefaults(item, depth + 1);
            }
        }
    }
}
