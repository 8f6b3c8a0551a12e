// Stand-in for UnityEngine.GameObject: name, tag, layer, active state (activeSelf/activeInHierarchy with OnEnable/OnDisable
// propagation), its components (GetComponent* by type or interface, AddComponent running Awake/OnEnable), tag search, SendMessage.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal Transform m_Transform;
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        /// <summary>True for objects that are not in the scene (Resources assets, clones under construction): no messages.</summary>
        internal bool m_IsAsset;
        internal bool m_DontDestroy;
        internal bool m_BeingDestroyed;
        internal int m_SceneOrder;
        int m_Layer;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { World.RegisterSceneObject(this); }
        public GameObject(string name, params Type[] components) : this(name)
        {
            if (components != null) foreach (var t in components) AddComponent(t);
        }

        /// <summary>Builds an object without putting it in the scene (prefab loader, cloner).</summary>
        internal GameObject(string name, bool asset)
        {
            base.name = name ?? "";
            m_IsAsset = asset;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;

        public int layer
        {
            get => m_Layer;
            set
            {
                if (value < 0 || value > 31) { Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]"); return; }
                m_Layer = value;
            }
        }

        public string tag
        {
            get => m_Tag;
            // Any string is accepted here, and null or empty becomes "Untagged", whereas Unity
            // throws for a tag that is not defined in the project's tag settings.
            set => m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value;
        }
        /// <summary>
        /// This is a plain string comparison, so an undefined tag just gives false; Unity reports
        /// an error for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string tag) => m_Tag == tag;

        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy
        {
            get
            {
                for (var t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            World.RefreshTree(this);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType) => World.AddComponent(this, componentType, true);

        public T GetComponent<T>()
        {
            foreach (var c in m_Components) if (c is T t && !c.m_Destroyed) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (var c in m_Components) if (!c.m_Destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
            return null;
        }
        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }
        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (var c in m_Components) if (c is T t && !c.m_Destroyed) results.Add(t);
        }
        public Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            foreach (var c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) list.Add(c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (var c in World.ComponentsInChildren(this, typeof(T), includeInactive)) return (T)(object)c;
            return default;
        }
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (var c in World.ComponentsInChildren(this, type, includeInactive)) return c;
            return null;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (var c in World.ComponentsInChildren(this, typeof(T), includeInactive)) list.Add((T)(object)c);
            return list.ToArray();
        }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            foreach (var c in World.ComponentsInChildren(this, type, includeInactive)) list.Add(c);
            return list.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            foreach (var c in World.ComponentsInParent(this, typeof(T), false)) return (T)(object)c;
            return default;
        }
        public Component GetComponentInParent(Type type)
        {
            foreach (var c in World.ComponentsInParent(this, type, false)) return c;
            return null;
        }
        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (var c in World.ComponentsInParent(this, typeof(T), includeInactive)) list.Add((T)(object)c);
            return list.ToArray();
        }

        // ---- messages ----
        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
            => Messages.SendMessage(this, methodName, value, options);
        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
            => Messages.BroadcastMessage(this, methodName, parameter, options);

        // ---- search ----
        public static GameObject Find(string name) => World.FindByName(name);
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// An undefined tag gives null here without complaint, unlike Unity, which throws for a tag
        /// that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in World.FindByTag(tag)) return go;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag) => new List<GameObject>(World.FindByTag(tag)).ToArray();
    }
}
