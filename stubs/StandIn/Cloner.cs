// Stand-in engine internals (not Unity API): Object.Instantiate. A GameObject (or a component's GameObject) is cloned
// with its whole child tree: new component instances (constructors run), serialized fields copied ([Serializable]
// values and lists deep-copied), references into the cloned tree remapped to the clones, other references kept.
// The clone goes into the scene and gets Awake/OnEnable for its active parts. Other objects (Material, Mesh,
// ScriptableObject, ...) are copied field by field.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    internal static class Cloner
    {
        sealed class Context
        {
            public readonly Dictionary<Object, Object> Map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            public readonly List<(Component src, Component dst)> Pairs = new List<(Component, Component)>();
            public readonly List<GameObject> Order = new List<GameObject>();
            /// <summary>Stand-in (stubs) objects already copied: shared and cyclic references stay shared in the copy.</summary>
            public readonly Dictionary<object, object> Copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        }

        sealed class ReferenceComparer : IEqualityComparer<Object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();
            public bool Equals(Object a, Object b) => ReferenceEquals(a, b);
            public int GetHashCode(Object o) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o);
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject || original is Component)
                return CloneGameObject(original, parent, worldStays, position, rotation);
            return CloneObject(original);
        }

        static Object CloneGameObject(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            var srcGo = original as GameObject ?? ((Component)original).m_GameObject;
            var ctx = new Context();
            var root = CloneTree(srcGo, null, ctx);
            foreach (var (src, dst) in ctx.Pairs) CopyComponent(src, dst, ctx);

            root.name = srcGo.name + "(Clone)";
            var rt = root.m_Transform;
            var st = srcGo.m_Transform;
            bool toScene = parent == null || !parent.m_GameObject.m_IsAsset;
            if (parent != null)
            {
                rt.m_Parent = parent;
                parent.m_Children.Add(rt);
            }
            if (position.HasValue)
            {
                rt.position = position.Value;
                rt.rotation = rotation ?? Quaternion.identity;
            }
            else if (parent == null || worldStays)
            {
                rt.position = st.position;
                rt.rotation = st.rotation;
                if (parent != null)
                {
                    Vector3 ws = st.lossyScale, ps = parent.lossyScale;
                    rt.m_LocalScale = new Vector3(ps.x == 0f ? ws.x : ws.x / ps.x, ps.y == 0f ? ws.y : ws.y / ps.y, ps.z == 0f ? ws.z : ws.z / ps.z);
                }
            }
            if (toScene)
            {
                foreach (var g in ctx.Order) World.RegisterSceneObject(g);
                World.RefreshTree(root);
            }
            return ctx.Map.TryGetValue(original, out var result) ? result : root;
        }

        /// <summary>Builds a scene from its asset: the asset's children become the scene's root objects, cloned as one
        /// tree (references between them remapped), then woken in order.</summary>
        internal static void InstantiateScene(GameObject scene)
        {
            var ctx = new Context();
            var container = CloneTree(scene, null, ctx);
            foreach (var (src, dst) in ctx.Pairs) CopyComponent(src, dst, ctx);
            var roots = container.m_Transform.m_Children.ToArray();
            container.m_Transform.m_Children.Clear();
            foreach (var r in roots) r.m_Parent = null;
            foreach (var g in ctx.Order) if (g != container) World.RegisterSceneObject(g);
            foreach (var r in roots) World.RefreshTree(r.m_GameObject);
        }

        static GameObject CloneTree(GameObject src, Transform parentClone, Context ctx)
        {
            var go = new GameObject(src.name, true);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            ctx.Map[src] = go;
            ctx.Order.Add(go);
            if (src.m_Transform is RectTransform) World.MakeRect(go);
            var t = go.m_Transform;
            ctx.Map[src.m_Transform] = t;
            if (src.m_Transform is RectTransform) ctx.Pairs.Add((src.m_Transform, t));
            t.m_LocalPosition = src.m_Transform.m_LocalPosition;
            t.m_LocalRotation = src.m_Transform.m_LocalRotation;
            t.m_LocalScale = src.m_Transform.m_LocalScale;
            if (parentClone != null)
            {
                t.m_Parent = parentClone;
                parentClone.m_Children.Add(t);
            }
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var clone = (Component)Serialization.New(c.GetType());
                clone.m_GameObject = go;
                go.m_Components.Add(clone);
                ctx.Map[c] = clone;
                ctx.Pairs.Add((c, clone));
            }
            foreach (var child in src.m_Transform.m_Children)
                CloneTree(child.m_GameObject, t, ctx);
            return go;
        }

        static void CopyComponent(Component src, Component dst, Context ctx)
        {
            if (src is Behaviour sb && dst is Behaviour db) db.m_Enabled = sb.m_Enabled;
            bool engine = Serialization.IsStubType(src.GetType());
            foreach (var f in Serialization.Fields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, ctx, 0, !engine));
        }

        static Object CloneObject(Object original)
        {
            var t = original.GetType();
            var clone = (Object)Serialization.New(t);
            bool engine = Serialization.IsStubType(t);
            var ctx = new Context();
            ctx.Map[original] = clone;
            foreach (var f in Serialization.Fields(t))
                f.SetValue(clone, CopyValue(f.GetValue(original), f.FieldType, ctx, 0, !engine));
            clone.name = original.name + "(Clone)";
            return clone;
        }

        /// <summary>Copies one field value. unitySemantics: a game script's serialized field (nulls become Unity's defaults).</summary>
        static object CopyValue(object value, Type declared, Context ctx, int depth, bool unitySemantics)
        {
            if (value == null)
                return unitySemantics ? Serialization.DefaultFor(declared, depth) : null;
            if (value is Object uo)
                return ctx.Map.TryGetValue(uo, out var mapped) ? mapped : value;
            var t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is decimal) return value;
            if (value is Delegate) return unitySemantics ? null : value;
            if (!t.IsValueType && ctx.Copies.TryGetValue(value, out var done)) return done;
            if (depth >= Serialization.MaxDepth) return unitySemantics ? null : value;
            if (t.IsArray)
            {
                var src = (Array)value;
                // A one-dimensional array is copied element by element, but an array of rank 2 or
                // more is returned as is, so the clone shares the original's array. In Unity such
                // arrays are not serialized, so an Instantiate clone never receives the original's
                // multidimensional array.
                if (src.Rank != 1) return value;
                var el = t.GetElementType();
                if (typeof(Delegate).IsAssignableFrom(el)) return Array.CreateInstance(el, 0);
                var arr = Array.CreateInstance(el, src.Length);
                for (int i = 0; i < src.Length; i++) arr.SetValue(CopyValue(src.GetValue(i), el, ctx, depth + 1, false), i);
                return arr;
            }
            if (t.IsGenericType)
            {
                var def = t.GetGenericTypeDefinition();
                if (def == typeof(List<>))
                {
                    var el = t.GetGenericArguments()[0];
                    var list = (IList)Activator.CreateInstance(t);
                    if (typeof(Delegate).IsAssignableFrom(el)) return list;
                    foreach (var item in (IList)value) list.Add(CopyValue(item, el, ctx, depth + 1, false));
                    return list;
                }
                if (def == typeof(Dictionary<,>) && !unitySemantics)
                {
                    var args = t.GetGenericArguments();
                    var dict = (IDictionary)Activator.CreateInstance(t);
                    foreach (DictionaryEntry e in (IDictionary)value)
                        dict[CopyValue(e.Key, args[0], ctx, depth + 1, false)] = CopyValue(e.Value, args[1], ctx, depth + 1, false);
                    return dict;
                }
                if (def == typeof(HashSet<>) && !unitySemantics)
                    return Activator.CreateInstance(t, value);
            }
            bool engineType = Serialization.IsStubType(t);
            if (engineType && t.IsValueType) return value;
            if (engineType || Serialization.IsSerializableClass(t))
            {
                var copy = Serialization.New(t);
                if (engineType) ctx.Copies[value] = copy;
                bool game = !engineType;
                foreach (var f in Serialization.Fields(t))
                    f.SetValue(copy, CopyValue(f.GetValue(value), f.FieldType, ctx, depth + 1, game));
                return copy;
            }
            return value;
        }
    }
}
