// Stand-in engine internals (not Unity API): the scene's object list, activation rules (Awake/OnEnable/OnDisable),
// parenting, destruction (deferred and immediate) and searches. Used by the UnityEngine core types and StandIn.Engine.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    internal static class World
    {
        /// <summary>Scene objects in creation order (destroyed ones are dropped lazily).</summary>
        static readonly List<GameObject> s_Scene = new List<GameObject>();
        static int s_DeadInScene;
        static int s_SceneOrder;

        /// <summary>Behaviours whose OnEnable has run (in enable order): the ones that get Update and friends.</summary>
        static readonly List<Behaviour> s_Live = new List<Behaviour>();
        static readonly HashSet<Behaviour> s_LiveSet = new HashSet<Behaviour>();

        internal static readonly List<Behaviour> StartQueue = new List<Behaviour>();

        sealed class PendingDestroy { public Object Obj; public float Due; public bool Immediate; }
        static readonly List<PendingDestroy> s_Pending = new List<PendingDestroy>();

        // ---- scene registry ----
        internal static void RegisterSceneObject(GameObject go)
        {
            go.m_IsAsset = false;
            go.m_SceneOrder = ++s_SceneOrder;
            s_Scene.Add(go);
        }

        static void Unregister(GameObject go)
        {
            s_DeadInScene++;
            if (s_DeadInScene > 64 && s_DeadInScene > s_Scene.Count / 2)
            {
                s_Scene.RemoveAll(g => g.m_Destroyed);
                s_DeadInScene = 0;
            }
        }

        internal static List<GameObject> SceneSnapshot()
        {
            var list = new List<GameObject>(s_Scene.Count);
            foreach (var g in s_Scene) if (!g.m_Destroyed) list.Add(g);
            return list;
        }

        internal static IEnumerable<GameObject> Roots()
        {
            foreach (var g in SceneSnapshot())
                if (g.m_Transform.m_Parent == null) yield return g;
        }

        internal static int RootSiblingIndex(Transform t)
        {
            int i = 0;
            foreach (var g in s_Scene)
            {
                if (g.m_Destroyed || g.m_Transform.m_Parent != null) continue;
                if (g.m_Transform == t) return i;
                i++;
            }
            return 0;
        }

        // ---- live behaviours ----
        static void AddLive(Behaviour b)
        {
            if (s_LiveSet.Add(b)) s_Live.Add(b);
        }
        static void RemoveLive(Behaviour b)
        {
            if (s_LiveSet.Remove(b)) s_Live.Remove(b);
        }
        internal static Behaviour[] LiveSnapshot() => s_Live.ToArray();

        // ---- components ----
        internal static Component AddComponent(GameObject go, Type type, bool activate)
        {
            if (type == null) throw new ArgumentNullException("componentType");
            if (go.m_Destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
            {
                Debug.LogError("AddComponent asking for invalid type " + type.Name);
                return null;
            }
            if (type == typeof(Transform)) return null;
            if (type == typeof(RectTransform))
            {
                if (go.m_Transform is RectTransform) return null;
                return MakeRect(go);
            }
            // Only the requested component is created. This method adds nothing for
            // [RequireComponent] and does not refuse a second copy under
            // [DisallowMultipleComponent], both of which Unity's AddComponent handles.
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (activate && c is Behaviour b) RefreshBehaviour(b);
            return c;
        }

        /// <summary>Replaces a GameObject's Transform by a RectTransform, keeping pose, parent and children.</summary>
        internal static RectTransform MakeRect(GameObject go)
        {
            var old = go.m_Transform;
            var rt = (RectTransform)Activator.CreateInstance(typeof(RectTransform), true);
            rt.m_GameObject = go;
            rt.m_LocalPosition = old.m_LocalPosition;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
            {
                int i = old.m_Parent.m_Children.IndexOf(old);
                old.m_Parent.m_Children[i] = rt;
            }
            foreach (var c in old.m_Children) { c.m_Parent = rt; rt.m_Children.Add(c); }
            old.m_Children.Clear();
            old.m_Parent = null;
            old.m_Destroyed = true;
            go.m_Components[go.m_Components.IndexOf(old)] = rt;
            go.m_Transform = rt;
            return rt;
        }

        internal static IEnumerable<Component> ComponentsInChildren(GameObject go, Type type, bool includeInactive)
        {
            if (go == null || go.m_Destroyed) yield break;
            if (!includeInactive && !go.activeInHierarchy) yield break;
            foreach (var c in go.m_Components.ToArray())
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            foreach (var child in go.m_Transform.m_Children.ToArray())
                foreach (var c in ComponentsInChildren(child.m_GameObject, type, includeInactive))
                    yield return c;
        }

        internal static IEnumerable<Component> ComponentsInParent(GameObject go, Type type, bool includeInactive)
        {
            for (var t = go.m_Transform; t != null; t = t.m_Parent)
            {
                var g = t.m_GameObject;
                if (!includeInactive && !g.activeInHierarchy) continue;
                foreach (var c in g.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // ---- activation ----
        static bool InScene(GameObject go) => !go.m_IsAsset && !go.m_Destroyed;

        /// <summary>Brings every behaviour of the object and its children in line with the activation rules.</summary>
        internal static void RefreshTree(GameObject go)
        {
            if (!InScene(go)) return;
            foreach (var c in go.m_Components.ToArray())
                if (c is Behaviour b && c.m_GameObject == go) RefreshBehaviour(b);
            foreach (var child in go.m_Transform.m_Children.ToArray())
                if (child.m_Parent == go.m_Transform) RefreshTree(child.m_GameObject);
        }

        /// <summary>Awake once when first active; OnEnable/OnDisable as enabled-and-active changes; coroutines stop when inactive.</summary>
        internal static void RefreshBehaviour(Behaviour b)
        {
            var go = b.m_GameObject;
            if (b.m_Destroyed || go == null || !InScene(go)) return;
            bool goActive = go.activeInHierarchy;
            if (goActive && !b.m_Awoken)
            {
                b.m_Awoken = true;
                if (b is MonoBehaviour) Messages.Call(b, Messages.Kind.Awake);
                if (b.m_Destroyed || go.m_Destroyed) return;
                goActive = go.activeInHierarchy;
            }
            bool want = goActive && b.m_Enabled && !b.m_Destroyed;
            if (want && !b.m_EnabledState)
            {
                b.m_EnabledState = true;
                AddLive(b);
                if (!b.m_Started && !b.m_StartQueued) { b.m_StartQueued = true; StartQueue.Add(b); }
                if (b is MonoBehaviour) Messages.Call(b, Messages.Kind.OnEnable);
            }
            else if (!want && b.m_EnabledState)
            {
                b.m_EnabledState = false;
                RemoveLive(b);
                if (b is MonoBehaviour) Messages.Call(b, Messages.Kind.OnDisable);
            }
            if (!go.activeInHierarchy && b is MonoBehaviour mb) Scheduler.StopAllCoroutines(mb);
        }

        // ---- parenting ----
        internal static void SetParent(Transform t, Transform parent, bool worldPositionStays)
        {
            if (parent != null && parent.IsDestroyed) parent = null;
            if (t.m_Parent == parent) return;
            if (parent != null && parent.IsChildOf(t))
            {
                Debug.LogError("Cannot set the parent of '" + t.name + "' to itself or one of its children.");
                return;
            }
            Vector3 wp = default, ws = default;
            Quaternion wr = default;
            if (worldPositionStays) { wp = t.position; wr = t.rotation; ws = t.lossyScale; }
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
            t.m_Parent = parent;
            if (parent != null)
            {
                parent.m_Children.Add(t);
                t.m_GameObject.m_DontDestroy = false;
            }
            if (worldPositionStays)
            {
                t.rotation = wr;
                t.position = wp;
                if (parent != null)
                {
                    Vector3 ps = parent.lossyScale;
                    t.m_LocalScale = new Vector3(ps.x == 0f ? ws.x : ws.x / ps.x, ps.y == 0f ? ws.y : ws.y / ps.y, ps.z == 0f ? ws.z : ws.z / ps.z);
                }
                else t.m_LocalScale = ws;
            }
            RefreshTree(t.m_GameObject);
        }

        // ---- destruction ----
        internal static void MarkDontDestroy(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.m_GameObject;
            if (go == null || go.m_Destroyed) return;
            if (go.m_Transform.m_Parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.m_DontDestroy = true;
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj is GameObject g && g.m_IsAsset || obj is Component c && c.m_GameObject != null && c.m_GameObject.m_IsAsset)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            s_Pending.Add(new PendingDestroy { Obj = obj, Due = Time.s_Time + Math.Max(0f, t), Immediate = t <= 0f });
        }

        /// <summary>End of frame: destroys what Destroy asked for (delayed ones once their time has come).</summary>
        internal static void FlushDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = new List<Object>();
                for (int i = 0; i < s_Pending.Count; i++)
                {
                    var p = s_Pending[i];
                    if (p.Immediate || p.Due <= Time.s_Time)
                    {
                        due.Add(p.Obj);
                        s_Pending.RemoveAt(i);
                        i--;
                    }
                }
                if (due.Count == 0) return;
                foreach (var o in due) if (o != null && !o.IsDestroyed) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go: DestroyGameObject(go, true); break;
                case Transform t:
                    Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead ('" + t.name + "').");
                    break;
                case Component c: DestroyComponent(c); break;
                // Any other object, a ScriptableObject included, is only marked destroyed here,
                // with no OnDisable or OnDestroy call. Unity sends both messages to a
                // ScriptableObject it destroys.
                default: obj.m_Destroyed = true; break;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            var go = c.m_GameObject;
            if (c is Behaviour b && !go.m_IsAsset)
            {
                if (b.m_EnabledState)
                {
                    b.m_EnabledState = false;
                    RemoveLive(b);
                    if (b is MonoBehaviour) Messages.Call(b, Messages.Kind.OnDisable);
                }
                if (b.m_Awoken && b is MonoBehaviour) Messages.Call(b, Messages.Kind.OnDestroy);
            }
            c.m_Destroyed = true;
            go.m_Components.Remove(c);
            if (c is MonoBehaviour mb) { Scheduler.StopAllCoroutines(mb); Scheduler.CancelInvoke(mb, null); }
        }

        static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (var ch in go.m_Transform.m_Children) Collect(ch.m_GameObject, into);
        }

        /// <summary>Destroys an object and its children now: OnDisable for the enabled ones, then OnDestroy for the awoken ones.</summary>
        internal static void DestroyGameObject(GameObject go, bool messages)
        {
            if (go.m_Destroyed || go.m_BeingDestroyed) return;
            var all = new List<GameObject>();
            Collect(go, all);
            foreach (var g in all) g.m_BeingDestroyed = true;
            if (messages && !go.m_IsAsset)
            {
                foreach (var g in all)
                    foreach (var c in g.m_Components.ToArray())
                        if (c is Behaviour b && b.m_EnabledState)
                        {
                            b.m_EnabledState = false;
                            RemoveLive(b);
                            if (b is MonoBehaviour) Messages.Call(b, Messages.Kind.OnDisable);
                        }
                foreach (var g in all)
                    foreach (var c in g.m_Components.ToArray())
                        if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed)
                            Messages.Call(mb, Messages.Kind.OnDestroy);
            }
            // children added during the messages are destroyed too
            var now = new List<GameObject>();
            Collect(go, now);
            var parent = go.m_Transform.m_Parent;
            if (parent != null) parent.m_Children.Remove(go.m_Transform);
            foreach (var g in now)
            {
                foreach (var c in g.m_Components)
                {
                    if (c is Behaviour b) { if (b.m_EnabledState) { b.m_EnabledState = false; RemoveLive(b); } }
                    if (c is MonoBehaviour mb) { Scheduler.StopAllCoroutines(mb); Scheduler.CancelInvoke(mb, null); }
                    c.m_Destroyed = true;
                }
                g.m_Destroyed = true;
                if (!g.m_IsAsset) Unregister(g);
            }
        }

        // ---- searches ----
        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (var go in SceneSnapshot())
            {
                if (go.m_Destroyed) continue;
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (var c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static GameObject FindByName(string name)
        {
            if (name == null) return null;
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (var r in Roots())
                {
                    if (r.name != rootName || !r.activeInHierarchy) continue;
                    if (slash < 0) return r;
                    var t = r.m_Transform.Find(path.Substring(slash + 1));
                    if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
                }
                return null;
            }
            foreach (var go in SceneSnapshot())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        /// <summary>
        /// The tag is not checked against the defined tags: a tag that is not defined yields an
        /// empty sequence, unlike Unity's FindGameObjectsWithTag, which throws.
        /// </summary>
        internal static IEnumerable<GameObject> FindByTag(string tag)
        {
            foreach (var go in SceneSnapshot())
                if (!go.m_Destroyed && go.tag == tag && go.activeInHierarchy) yield return go;
        }

        // ---- scenes and reset ----
        internal static void DestroySceneObjects(bool includeDontDestroy, bool messages)
        {
            foreach (var r in new List<GameObject>(Roots()))
            {
                if (r.m_Destroyed) continue;
                if (!includeDontDestroy && r.m_DontDestroy) continue;
                DestroyGameObject(r, messages);
            }
        }

        internal static void Clear()
        {
            DestroySceneObjects(true, false);
            s_Scene.Clear();
            s_DeadInScene = 0;
            s_Live.Clear();
            s_LiveSet.Clear();
            StartQueue.Clear();
            s_Pending.Clear();
        }
    }
}
