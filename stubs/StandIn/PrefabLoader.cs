// Stand-in engine internals (not Unity API): reads a prefab file (JSON, in the format this header describes) into
// an asset GameObject tree that is not in the scene and gets no messages. A node is {"name", "tag", "layer",
// "active", "rect", "position", "rotation", "scale", "components": [{"type": T, "enabled", "fields": {...}}], "children"},
// or {"prefab": path[, "name", "active"]} for a copy of another prefab placed in this one. Component types are found by name
// across the loaded assemblies; field values are numbers, strings, enums by name, vectors/colours as arrays, lists,
// [Serializable] objects ({"type": T, ...} for a subclass T of a field's type that has no member "type", as an FSM
// state's actions), {"ref": path[, "type": T]} inside the prefab and {"asset": path} for other Resources.
// Serialized fields the file leaves out are filled as Unity's deserialisation would ("" / empty list / new
// [Serializable] instance); fields of visual types left out get a blank placeholder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    internal static class PrefabLoader
    {
        static readonly JsonDocumentOptions s_Options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>Visual/art types whose fields get a blank placeholder when a prefab file leaves them out.</summary>
        static readonly HashSet<string> s_VisualTypeNames = new HashSet<string>
        {
            "TextMesh", "Text", "SpriteRenderer", "Image", "Renderer", "Sprite", "Material", "Mesh", "Font", "AudioClip",
            "ParticleSystem", "Animator", "Animation", "Texture", "Texture2D"
        };

        static readonly HashSet<Type> s_NumberStructs = new HashSet<Type>
        {
            typeof(Vector2), typeof(Vector3), typeof(Vector4), typeof(Quaternion), typeof(Color), typeof(Color32), typeof(Rect), typeof(Bounds)
        };

        sealed class Context
        {
            public string File;
            public GameObject Root;
            public readonly List<(Component comp, JsonElement fields)> Pending = new List<(Component, JsonElement)>();
        }

        internal static GameObject Load(string file, string defaultName, Action<GameObject> cache)
        {
            using (var doc = JsonDocument.Parse(File.ReadAllText(file), s_Options))
            {
                var ctx = new Context { File = file };
                var root = BuildNode(doc.RootElement, null, defaultName, ctx);
                ctx.Root = root;
                cache(root);
                foreach (var (comp, fields) in ctx.Pending)
                {
                    if (fields.ValueKind == JsonValueKind.Object) ApplyMembers(comp, fields, ctx);
                }
                foreach (var (comp, fields) in ctx.Pending)
                {
                    if (Serialization.IsStubType(comp.GetType())) continue;
                    Serialization.FillDefaults(comp);
                    AddPlaceholders(comp, fields);
                }
                return root;
            }
        }

        internal static ScriptableObject LoadScriptableObject(string file, string defaultName, Action<ScriptableObject> cache)
        {
            using (var doc = JsonDocument.Parse(File.ReadAllText(file), s_Options))
            {
                var el = doc.RootElement;
                var ctx = new Context { File = file };
                var type = TypeResolver.Find(Str(el, "type"));
                if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type))
                    throw new FormatException("unknown ScriptableObject type '" + Str(el, "type") + "'");
                var so = (ScriptableObject)Serialization.New(type);
                so.name = Str(el, "name") ?? defaultName;
                cache(so);
                if (el.TryGetProperty("fields", out var fields) && fields.ValueKind == JsonValueKind.Object) ApplyMembers(so, fields, ctx);
                Serialization.FillDefaults(so);
                Messages.CallPlain(so, "Awake");
                Messages.CallPlain(so, "OnEnable");
                return so;
            }
        }

        static string Str(JsonElement el, string name)
            => el.ValueKind == JsonValueKind.Object && el.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;

        static GameObject BuildNode(JsonElement node, Transform parent, string defaultName, Context ctx)
        {
            if (parent != null && Str(node, "prefab") is string nested)
            {
                // A prefab instance placed in this one (a scene's const-data loaders, say): a copy of that asset.
                var asset = ResourceStore.Load(nested, typeof(GameObject)) as GameObject;
                if (asset == null) { Problem(ctx, "no prefab '" + nested + "'"); return null; }
                var instance = (GameObject)Cloner.Instantiate(asset, parent, false, null, null);
                instance.name = Str(node, "name") ?? asset.name;
                if (node.TryGetProperty("active", out var placedActive) && placedActive.ValueKind == JsonValueKind.False) instance.m_ActiveSelf = false;
                return instance;
            }
            var go = new GameObject(Str(node, "name") ?? defaultName ?? "GameObject", true);
            if (node.TryGetProperty("tag", out var tag) && tag.ValueKind == JsonValueKind.String) go.tag = tag.GetString();
            if (node.TryGetProperty("layer", out var layer))
            {
                if (layer.ValueKind == JsonValueKind.Number) go.layer = layer.GetInt32();
                else if (layer.ValueKind == JsonValueKind.String) go.layer = Math.Max(0, LayerMask.NameToLayer(layer.GetString()));
            }
            if (node.TryGetProperty("active", out var active) && active.ValueKind == JsonValueKind.False) go.m_ActiveSelf = false;
            if (node.TryGetProperty("rect", out var rect) && rect.ValueKind == JsonValueKind.True) World.MakeRect(go);
            var t = go.m_Transform;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            if (node.TryGetProperty("position", out var pos)) t.m_LocalPosition = (Vector3)Convert(pos, typeof(Vector3), ctx, "position");
            if (node.TryGetProperty("rotation", out var rot)) t.m_LocalRotation = (Quaternion)Convert(rot, typeof(Quaternion), ctx, "rotation");
            if (node.TryGetProperty("scale", out var scl)) t.m_LocalScale = (Vector3)Convert(scl, typeof(Vector3), ctx, "scale");

            if (node.TryGetProperty("components", out var comps) && comps.ValueKind == JsonValueKind.Array)
            {
                foreach (var ce in comps.EnumerateArray())
                {
                    string typeName = Str(ce, "type");
                    var type = TypeResolver.Find(typeName);
                    if (type == null || !typeof(Component).IsAssignableFrom(type))
                    {
                        Problem(ctx, "unknown component type '" + typeName + "' on '" + go.name + "'");
                        continue;
                    }
                    Component comp;
                    if (type == typeof(Transform)) comp = go.m_Transform;
                    else if (type == typeof(RectTransform)) comp = go.m_Transform as RectTransform ?? World.MakeRect(go);
                    else comp = World.AddComponent(go, type, false);
                    if (comp == null) continue;
                    if (ce.TryGetProperty("enabled", out var en) && (en.ValueKind == JsonValueKind.False || en.ValueKind == JsonValueKind.True))
                    {
                        bool on = en.ValueKind == JsonValueKind.True;
                        if (comp is Behaviour b) b.m_Enabled = on;
                        else SetMember(comp, "enabled", en, ctx);
                    }
                    ctx.Pending.Add((comp, ce.TryGetProperty("fields", out var f) ? f.Clone() : default));
                }
            }
            if (node.TryGetProperty("children", out var children) && children.ValueKind == JsonValueKind.Array)
                foreach (var ch in children.EnumerateArray()) BuildNode(ch, go.m_Transform, null, ctx);
            return go;
        }

        static void Problem(Context ctx, string message)
        {
            Console.Error.WriteLine("prefab " + ctx.File + ": " + message);
        }

        // ---- members ----
        static void ApplyMembers(object target, JsonElement fields, Context ctx)
        {
            foreach (var p in fields.EnumerateObject()) SetMember(target, p.Name, p.Value, ctx);
        }

        static FieldInfo FindField(Type t, string name)
        {
            for (var cur = t; cur != null && cur != typeof(object); cur = cur.BaseType)
            {
                var f = cur.GetField(name, All | BindingFlags.DeclaredOnly);
                if (f != null && !f.IsStatic) return f;
            }
            return null;
        }

        static PropertyInfo FindProperty(Type t, string name)
        {
            for (var cur = t; cur != null && cur != typeof(object); cur = cur.BaseType)
            {
                var p = cur.GetProperty(name, All | BindingFlags.DeclaredOnly);
                if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0) return p;
            }
            return null;
        }

        static void SetMember(object target, string name, JsonElement value, Context ctx)
        {
            var t = target.GetType();
            var f = FindField(t, name);
            try
            {
                if (f != null) { f.SetValue(target, Convert(value, f.FieldType, ctx, t.Name + "." + name)); return; }
                var p = FindProperty(t, name);
                if (p != null) { p.SetValue(target, Convert(value, p.PropertyType, ctx, t.Name + "." + name)); return; }
            }
            catch (Exception e) when (!(e is OutOfMemoryException))
            {
                Problem(ctx, "cannot set " + t.Name + "." + name + ": " + e.Message);
                return;
            }
            Problem(ctx, "no field or property '" + name + "' on " + t.FullName);
        }

        // ---- values ----
        static float[] Numbers(JsonElement el)
        {
            if (el.ValueKind != JsonValueKind.Array) return null;
            var list = new List<float>();
            foreach (var x in el.EnumerateArray()) list.Add(x.ValueKind == JsonValueKind.Number ? x.GetSingle() : float.Parse(x.GetString(), CultureInfo.InvariantCulture));
            return list.ToArray();
        }
        static float At(float[] a, int i, float dflt) => i < a.Length ? a[i] : dflt;

        static object Convert(JsonElement el, Type t, Context ctx, string where)
        {
            if (el.ValueKind == JsonValueKind.Null || el.ValueKind == JsonValueKind.Undefined)
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            var under = Nullable.GetUnderlyingType(t);
            if (under != null) t = under;

            if (typeof(Object).IsAssignableFrom(t) || (t.IsInterface && el.ValueKind == JsonValueKind.Object && (el.TryGetProperty("ref", out _) || el.TryGetProperty("asset", out _))))
                return ObjectRef(el, t, ctx, where);

            if (t == typeof(string))
                return el.ValueKind == JsonValueKind.String ? el.GetString() : el.GetRawText();
            if (t == typeof(bool))
            {
                if (el.ValueKind == JsonValueKind.True) return true;
                if (el.ValueKind == JsonValueKind.False) return false;
                if (el.ValueKind == JsonValueKind.Number) return el.GetDouble() != 0;
                return bool.Parse(el.GetString());
            }
            if (t.IsEnum)
            {
                if (el.ValueKind == JsonValueKind.Number) return Enum.ToObject(t, el.GetInt64());
                return Enum.Parse(t, el.GetString(), true);
            }
            if (t.IsPrimitive || t == typeof(decimal))
            {
                if (t == typeof(char)) return el.GetString()[0];
                if (el.ValueKind == JsonValueKind.Number)
                {
                    if (t == typeof(float)) return el.GetSingle();
                    if (t == typeof(double)) return el.GetDouble();
                    if (t == typeof(decimal)) return el.GetDecimal();
                    if (el.TryGetInt64(out var l)) return System.Convert.ChangeType(l, t, CultureInfo.InvariantCulture);
                    return System.Convert.ChangeType(el.GetDouble(), t, CultureInfo.InvariantCulture);
                }
                return System.Convert.ChangeType(el.GetString(), t, CultureInfo.InvariantCulture);
            }
            if (t == typeof(object))
            {
                switch (el.ValueKind)
                {
                    case JsonValueKind.String: return el.GetString();
                    case JsonValueKind.True: return true;
                    case JsonValueKind.False: return false;
                    case JsonValueKind.Number: return el.TryGetInt32(out var i) ? (object)i : el.GetDouble();
                }
            }

            // engine structs written as number arrays
            var n = s_NumberStructs.Contains(t) ? Numbers(el) : null;
            if (n != null)
            {
                if (t == typeof(Vector2)) return new Vector2(At(n, 0, 0), At(n, 1, 0));
                if (t == typeof(Vector3)) return new Vector3(At(n, 0, 0), At(n, 1, 0), At(n, 2, 0));
                if (t == typeof(Vector4)) return new Vector4(At(n, 0, 0), At(n, 1, 0), At(n, 2, 0), At(n, 3, 0));
                if (t == typeof(Quaternion))
                    return n.Length >= 4 ? new Quaternion(n[0], n[1], n[2], n[3]) : Quaternion.Euler(At(n, 0, 0), At(n, 1, 0), At(n, 2, 0));
                if (t == typeof(Color)) return new Color(At(n, 0, 0), At(n, 1, 0), At(n, 2, 0), At(n, 3, 1));
                if (t == typeof(Color32)) return new Color32((byte)At(n, 0, 0), (byte)At(n, 1, 0), (byte)At(n, 2, 0), (byte)At(n, 3, 255));
                if (t == typeof(Rect)) return new Rect(At(n, 0, 0), At(n, 1, 0), At(n, 2, 0), At(n, 3, 0));
                if (t == typeof(Bounds)) return new Bounds(new Vector3(At(n, 0, 0), At(n, 1, 0), At(n, 2, 0)), new Vector3(At(n, 3, 0), At(n, 4, 0), At(n, 5, 0)));
            }
            if (t == typeof(LayerMask))
            {
                if (el.ValueKind == JsonValueKind.Number) return (LayerMask)el.GetInt32();
                if (el.ValueKind == JsonValueKind.String) return (LayerMask)LayerMask.GetMask(el.GetString());
                if (el.ValueKind == JsonValueKind.Array) return (LayerMask)LayerMask.GetMask(el.EnumerateArray().Select(x => x.GetString()).ToArray());
            }

            var elType = Serialization.ListElement(t);
            if (elType != null && el.ValueKind == JsonValueKind.Array)
            {
                var items = new List<object>();
                int i = 0;
                foreach (var x in el.EnumerateArray()) items.Add(Convert(x, elType, ctx, where + "[" + (i++) + "]"));
                if (t.IsArray)
                {
                    var arr = Array.CreateInstance(elType, items.Count);
                    for (int k = 0; k < items.Count; k++) arr.SetValue(items[k], k);
                    return arr;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (var it in items) list.Add(it);
                return list;
            }

            // {"type": T, ...}: an instance of T, a subclass of the declared type (which has no member "type").
            var sub = el.ValueKind == JsonValueKind.Object && FindField(t, "type") == null && FindProperty(t, "type") == null
                ? TypeResolver.Find(Str(el, "type")) : null;
            if (sub != null && sub != t && t.IsAssignableFrom(sub)) t = sub; else sub = null;
            if (el.ValueKind == JsonValueKind.Object && !t.IsInterface && !t.IsAbstract)
            {
                var obj = Serialization.New(t);
                foreach (var p in el.EnumerateObject())
                    if (sub == null || p.Name != "type") SetMember(obj, p.Name, p.Value, ctx);
                if (!Serialization.IsStubType(t)) Serialization.FillDefaults(obj);
                return obj;
            }
            throw new FormatException("cannot read " + el.ValueKind + " as " + t.Name + " (" + where + ")");
        }

        static object ObjectRef(JsonElement el, Type t, Context ctx, string where)
        {
            if (el.ValueKind == JsonValueKind.String)
                return ResourceStore.Load(el.GetString(), t);
            if (el.ValueKind != JsonValueKind.Object) throw new FormatException("expected {\"ref\"} or {\"asset\"} for " + t.Name + " (" + where + ")");
            if (el.TryGetProperty("asset", out var asset))
            {
                var o = ResourceStore.Load(asset.GetString(), t.IsInterface ? typeof(GameObject) : t);
                if (t.IsInterface && o is GameObject ag) return ag.GetComponent(t);
                if (o == null) Problem(ctx, "asset '" + asset.GetString() + "' not found as " + t.Name + " (" + where + ")");
                return o;
            }
            if (el.TryGetProperty("ref", out var refEl))
            {
                if (ctx.Root == null) { Problem(ctx, "\"ref\" outside a prefab (" + where + ")"); return null; }
                string path = refEl.GetString() ?? "";
                var node = path.Length == 0 ? ctx.Root.m_Transform : ctx.Root.m_Transform.Find(path);
                if (node == null) { Problem(ctx, "no object at path '" + path + "' (" + where + ")"); return null; }
                var go = node.m_GameObject;
                string typeName = Str(el, "type");
                if (typeName != null)
                {
                    foreach (var c in go.m_Components)
                        for (var ct = c.GetType(); ct != null; ct = ct.BaseType)
                            if ((ct.Name == typeName || ct.FullName == typeName) && t.IsInstanceOfType(c)) return c;
                    Problem(ctx, "no " + typeName + " on '" + path + "' (" + where + ")");
                    return null;
                }
                if (t == typeof(GameObject) || t == typeof(Object)) return go;
                if (t == typeof(Transform)) return go.m_Transform;
                var comp = go.GetComponent(t);
                if (comp == null) Problem(ctx, "no " + t.Name + " on '" + path + "' (" + where + ")");
                return comp;
            }
            throw new FormatException("expected {\"ref\"} or {\"asset\"} for " + t.Name + " (" + where + ")");
        }

        // ---- placeholders ----
        static bool IsVisualType(Type t)
        {
            if (t.Namespace == null || !t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal)) return false;
            for (var cur = t; cur != null; cur = cur.BaseType)
                if (s_VisualTypeNames.Contains(cur.Name) && (cur == t || cur.Name == "Renderer")) return true;
            return false;
        }

        /// <summary>
        /// A visual field that the file leaves out and that holds no object gets a new blank
        /// instance here. If the field is a component type, it instead gets a new child GameObject,
        /// named after the field, that carries the component. Unity's own deserialisation leaves
        /// such an unassigned reference field null.
        /// </summary>
        static void AddPlaceholders(Component comp, JsonElement fields)
        {
            foreach (var f in Serialization.Fields(comp.GetType()))
            {
                if (!typeof(Object).IsAssignableFrom(f.FieldType) || !IsVisualType(f.FieldType)) continue;
                if (fields.ValueKind == JsonValueKind.Object && fields.TryGetProperty(f.Name, out _)) continue;
                if (f.GetValue(comp) is Object existing && existing != null) continue;
                var ft = f.FieldType;
                if (typeof(Component).IsAssignableFrom(ft))
                {
                    if (ft.IsAbstract) ft = TypeResolver.Find(ft.Name == "Renderer" ? "MeshRenderer" : ft.Name);
                    if (ft == null || ft.IsAbstract || !f.FieldType.IsAssignableFrom(ft)) continue;
                    var child = new GameObject(f.Name, true);
                    child.layer = comp.gameObject.layer;
                    if (comp.transform is RectTransform) World.MakeRect(child);
                    child.m_Transform.m_Parent = comp.transform;
                    comp.transform.m_Children.Add(child.m_Transform);
                    f.SetValue(comp, World.AddComponent(child, ft, false));
                }
                else if (!ft.IsAbstract)
                {
                    var blank = (Object)Serialization.New(ft);
                    blank.name = f.Name;
                    f.SetValue(comp, blank);
                }
            }
        }
    }

    /// <summary>Finds types named in prefab files: full name, or short name preferring the global namespace, then UnityEngine.*.</summary>
    internal static class TypeResolver
    {
        static readonly Dictionary<string, Type> s_Cache = new Dictionary<string, Type>();

        internal static Type Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            lock (s_Cache)
            {
                if (s_Cache.TryGetValue(name, out var t)) return t;
                t = Search(name);
                if (t != null) s_Cache[name] = t;
                return t;
            }
        }

        static int Rank(Type t)
        {
            if (t.Namespace == null) return 0;
            if (t.Namespace == "UnityEngine") return 1;
            if (t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal)) return 2;
            return 3;
        }

        static Type Search(string name)
        {
            Type best = null;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm.IsDynamic) continue;
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                foreach (var t in types)
                {
                    if (t.IsGenericTypeDefinition) continue;
                    if (t.FullName == name) return t;
                    if (t.Name == name && !t.IsNested && (best == null || Rank(t) < Rank(best))) best = t;
                }
            }
            return best;
        }
    }
}
