// The start: plays the part of the Unity player and no more. It builds the scenes from their prefab
// data under Resources/scene, runs the frame loop, and carries out typed lines that stand in for the
// touch screen and the display.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using StandIn;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
    public static class Player
    {
        /// <summary>A type a line names: the game's, else the stand-ins'.</summary>
        static Type GameType(string name) => typeof(GameControl).Assembly.GetType(name) ?? Type.GetType(name + ", Stubs");

        /// <summary>The scenes in build order: the title (build index 0), then the main scene its start button loads.</summary>
        static readonly string[] BuildScenes = { "title", "main" };

        /// <summary>Boots the game into a fresh world: data folder, then the first scene, as the player starts it.</summary>
        public static void Boot(string dataPath)
        {
            Engine.Reset();
            s_EventsPrinted = 0;
            if (dataPath != null) Engine.DataPath = Path.GetFullPath(dataPath);
            Directory.CreateDirectory(Engine.DataPath);
            Engine.SceneLoader = BuildScene;
            Engine.SceneNames.Clear();
            Engine.SceneNames.AddRange(BuildScenes);
            Assembly.Load("Game");  // the player loads the game's scripts before its first scene
            Engine.LoadScene(0);
            Engine.Step();
        }

        /// <summary>The root FSM's first state calls FsmMain.DataInit, as the FSM's call-method action does.</summary>
        static void RootFsmFirstStep()
        {
            GameControl.Instance?.currentFsm?.GetComponent<FsmMain>()?.DataInit();
        }

        /// <summary>Builds a scene's objects from the Resources prefab scene/NAME (a battle map's from scene/battle),
        /// whose children are the scene's root objects. In the main scene the root FSM then takes its first step.</summary>
        static void BuildScene(string name)
        {
            var prefab = Resources.Load<GameObject>("scene/" + (name.StartsWith("map-") ? "battle" : name));
            if (prefab != null) Engine.BuildScene(prefab);
            if (name == "main") RootFsmFirstStep();
        }

        /// <summary>Carries out one typed line. Returns false after quit.</summary>
        public static bool Execute(string line, TextWriter output)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return true;
            string[] parts = line.Split(new[] { ' ' }, 2);
            string cmd = parts[0], rest = parts.Length > 1 ? parts[1].Trim() : "";
            try
            {
                switch (cmd)
                {
                    case "open":
                        (MenuProvider.Instance ?? throw new InvalidOperationException("no MenuProvider")).OpenMenu(rest);
                        Engine.Step();
                        break;
                    case "tap":
                        Tap(rest, output);
                        Engine.Step();
                        break;
                    case "event":
                        (GameControl.Instance?.currentFsm ?? throw new InvalidOperationException("no current FSM")).SendEvent(rest);
                        Engine.Step();
                        break;
                    case "key":
                        var key = (KeyCode)Enum.Parse(typeof(KeyCode), rest, true);
                        Engine.KeysDown.Add(key);
                        Engine.Step();
                        Engine.KeysDown.Clear();
                        break;
                    case "type":
                        TouchScreenKeyboard.StandInEnter(rest);
                        Engine.Step();
                        break;
                    case "wait":
                        Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                        break;
                    case "screen":
                        foreach (var text in Screen()) output.WriteLine(text);
                        break;
                    case "quit":
                        Engine.Quit();
                        return false;
                    default:
                        output.WriteLine("unknown line: " + line);
                        break;
                }
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                output.WriteLine("error: " + line + ": " + e.Message);
            }
            finally { PrintEvents(output); }
            return true;
        }

        static int s_EventsPrinted;

        /// <summary>Prints each event the game has sent to an FSM since the last line (`event: NAME`), then what the
        /// recording stand-ins took or refused (Engine.Reports).</summary>
        static void PrintEvents(TextWriter output)
        {
            var sent = PlayMakerFSM.SentEvents;
            if (s_EventsPrinted > sent.Count) s_EventsPrinted = 0;
            for (; s_EventsPrinted < sent.Count; s_EventsPrinted++) output.WriteLine("event: " + sent[s_EventsPrinted]);
            foreach (var report in Engine.Reports) output.WriteLine(report);
            Engine.Reports.Clear();
        }

        /// <summary>A touch on TYPE[#N].METHOD [ARG...]: where some prefab binds a button to TYPE.METHOD, presses an
        /// active, interactable one bound to it with that argument; else calls the public instance method directly on
        /// the N-th active component of TYPE in hierarchy order (the newest one without #N) and prints what it returns.</summary>
        static void Tap(string rest, TextWriter output)
        {
            string[] words = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            int dot = words[0].LastIndexOf('.');
            string typeName = words[0].Substring(0, dot), methodName = words[0].Substring(dot + 1);
            int hash = typeName.IndexOf('#'), nth = 0;
            if (hash >= 0) { nth = int.Parse(typeName.Substring(hash + 1), CultureInfo.InvariantCulture); typeName = typeName.Substring(0, hash); }
            var type = GameType(typeName) ?? throw new ArgumentException("no type " + typeName);
            string[] args = words.Skip(1).ToArray();
            // A touch handler (IBeginDragHandler.OnBeginDrag, IDropHandler.OnDrop ...) gets the pointer's event data.
            var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .Concat(type.GetInterfaces().Where(i => i.Namespace == "UnityEngine.EventSystems").SelectMany(i => i.GetMethods()))
                .Where(m => m.Name == methodName && m.GetParameters().Count(p => !p.IsOptional && !IsEventData(p)) <= args.Length && m.GetParameters().Count(p => !IsEventData(p)) >= args.Length)
                .OrderBy(m => m.GetParameters().Length).FirstOrDefault()
                ?? throw new MissingMethodException(typeName, methodName);
            var active = new List<Component>();
            foreach (var root in Engine.Roots()) CollectActive(root.transform, type, active);
            if (nth > active.Count) throw new InvalidOperationException("no active " + typeName + "#" + nth);
            Component chosen = nth > 0 ? active[nth - 1] : null;
            if (BoundMethods.Contains(typeName + "." + methodName))
            {
                var button = Object.FindObjectsOfType<UnityEngine.UI.Button>()
                    .Where(b => b.isActiveAndEnabled && b.interactable)
                    .SelectMany(b => Enumerable.Range(0, b.onClick.GetPersistentEventCount()).Select(i => (b, i)))
                    .Where(x => x.b.onClick.GetPersistentMethodName(x.i) == methodName
                        && x.b.onClick.GetPersistentTarget(x.i) is Component c && type.IsInstanceOfType(c) && (chosen == null || c == chosen)
                        && x.b.onClick.GetPersistentArgument(x.i) == (args.Length > 0 ? string.Join(" ", args) : null))
                    .OrderByDescending(x => x.b.onClick.GetPersistentTarget(x.i).GetInstanceID())
                    .Select(x => x.b).FirstOrDefault();
                if (button == null) { output.WriteLine("no button: " + words[0]); return; }
                button.onClick.Invoke();
                return;
            }
            var target = chosen ?? active.OrderByDescending(c => c.GetInstanceID()).FirstOrDefault()
                ?? throw new InvalidOperationException("no active " + typeName);
            var ps = method.GetParameters();
            var values = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
                values[i] = IsEventData(ps[i]) ? new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current)
                    : i < args.Length ? Convert(args[i], ps[i].ParameterType) : ps[i].DefaultValue;
            object result = method.Invoke(target, values);
            if (method.ReturnType != typeof(void)) output.WriteLine("-> " + System.Convert.ToString(result, CultureInfo.InvariantCulture));
        }

        static bool IsEventData(ParameterInfo p) => typeof(UnityEngine.EventSystems.BaseEventData).IsAssignableFrom(p.ParameterType);

        static void CollectActive(Transform t, Type type, List<Component> result)
        {
            if (!t.gameObject.activeInHierarchy) return;
            result.AddRange(t.GetComponents(type));
            for (int i = 0; i < t.childCount; i++) CollectActive(t.GetChild(i), type, result);
        }

        static HashSet<string> s_BoundMethods;

        /// <summary>TYPE.METHOD of every button binding in the prefabs under Resources (the scene's inspector onClick lists).</summary>
        static HashSet<string> BoundMethods
        {
            get
            {
                if (s_BoundMethods != null) return s_BoundMethods;
                s_BoundMethods = new HashSet<string>();
                foreach (var file in Directory.GetFiles(Engine.ResourcesRoot, "*.prefab", SearchOption.AllDirectories))
                    using (var doc = System.Text.Json.JsonDocument.Parse(File.ReadAllText(file), new System.Text.Json.JsonDocumentOptions { CommentHandling = System.Text.Json.JsonCommentHandling.Skip, AllowTrailingCommas = true }))
                        CollectBindings(doc.RootElement, s_BoundMethods);
                return s_BoundMethods;
            }
        }

        static void CollectBindings(System.Text.Json.JsonElement el, HashSet<string> result)
        {
            if (el.ValueKind == System.Text.Json.JsonValueKind.Array)
                foreach (var x in el.EnumerateArray()) CollectBindings(x, result);
            if (el.ValueKind != System.Text.Json.JsonValueKind.Object) return;
            if (el.TryGetProperty("m_PersistentCalls", out var calls))
                foreach (var call in calls.EnumerateArray())
                    result.Add(call.GetProperty("target").GetProperty("type").GetString() + "." + call.GetProperty("method").GetString());
            foreach (var p in el.EnumerateObject()) CollectBindings(p.Value, result);
        }

        static object Convert(string text, Type type)
        {
            if (type == typeof(string)) return text;
            if (type.IsEnum) return Enum.Parse(type, text, true);
            if (type == typeof(Vector3) || type == typeof(Vector2))
            {
                float[] v = text.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                return type == typeof(Vector3) ? new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0f) : new Vector2(v[0], v[1]);
            }
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        /// <summary>The texts of the active TextMesh/Text components, in hierarchy order, then the minimap's points.</summary>
        public static List<string> Screen()
        {
            var result = new List<string>();
            foreach (var root in Engine.Roots()) Collect(root.transform, result);
            // In a battle, the minimap's tracking points it shows (kind, world position to steer to).
            if (CosmicRuler.Instance != null)
                for (int i = 0; i < GameData.CountMapPoint(); i++)
                {
                    var point = GameData.GetMapPoint(i);
                    if (point == null || !point.isVisible) continue;
                    Vector3 p = point.transform.position;
                    result.Add(string.Format(CultureInfo.InvariantCulture, "point: {0} {1:0},0,{2:0}", point.pointType, p.x, p.z));
                }
            return result;
        }

        static void Collect(Transform t, List<string> result)
        {
            if (!t.gameObject.activeInHierarchy) return;
            foreach (var c in t.GetComponents<Component>())
            {
                string text = (c as TextMesh)?.text ?? (c as UnityEngine.UI.Text)?.text;
                if (!string.IsNullOrEmpty(text)) result.Add(text);
            }
            for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), result);
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? "save";
            string script = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else script = args[i];
            }
            Engine.LogToConsole = true;
            Player.Boot(data);
            TextReader input = script != null ? new StreamReader(script) : Console.In;
            string line;
            while ((line = input.ReadLine()) != null)
            {
                if (!Player.Execute(line, Console.Out) || Engine.QuitRequested) break;
            }
            return 0;
        }
    }
}
