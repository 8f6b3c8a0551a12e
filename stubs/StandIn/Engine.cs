// The stand-in's own frame loop and engine hooks (not Unity API): plays the Unity player's part for the host and the
// tests. Step runs one frame in Unity's order; Reset leaves a clean world; DataPath/ResourcesRoot are the folders.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace StandIn
{
    public static class Engine
    {
        static string s_DataPath;
        static string s_DataPathCreated;

        /// <summary>The data folder (Application.persistentDataPath; PlayerPrefs and saves live there).
        /// Default: environment variable GAME_DATA_PATH, else ./save. Created on demand.</summary>
        public static string DataPath
        {
            get
            {
                if (s_DataPath == null)
                {
                    var env = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                    s_DataPath = Path.GetFullPath(string.IsNullOrEmpty(env) ? "save" : env);
                }
                if (s_DataPathCreated != s_DataPath)
                {
                    Directory.CreateDirectory(s_DataPath);
                    s_DataPathCreated = s_DataPath;
                }
                return s_DataPath;
            }
            set
            {
                s_DataPath = string.IsNullOrEmpty(value) ? null : Path.GetFullPath(value);
                PlayerPrefs.Unload();
            }
        }

        /// <summary>Where Resources.Load reads from (src/Resources as copied to the output).</summary>
        public static string ResourcesRoot { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Raised each frame after Update and the coroutines (DOTween ticks here).</summary>
        public static event Action OnFrame;
        /// <summary>Raised each frame after FixedUpdate (trigger messages).</summary>
        public static event Action OnPhysics;
        /// <summary>Raised by Reset after the world is cleared, for the other stand-ins to drop their state.</summary>
        public static event Action OnReset;

        /// <summary>Set by the host: builds the objects of the named scene.</summary>
        public static Action<string> SceneLoader { get; set; }
        /// <summary>Build index -> scene name.</summary>
        public static List<string> SceneNames { get; } = new List<string>();
        /// <summary>The scene last loaded through LoadScene ("" before).</summary>
        public static string CurrentScene { get; private set; } = "";

        /// <summary>Keys held this frame (the host clears them after one frame).</summary>
        public static HashSet<KeyCode> KeysDown { get; } = new HashSet<KeyCode>();

        public static bool QuitRequested { get; private set; }
        /// <summary>What the recording stand-ins took or refused (Application.OpenURL, Play Games), a line each;
        /// the host prints each after the line that caused it.</summary>
        public static List<string> Reports { get; } = new List<string>();
        /// <summary>Debug.Log/LogWarning/LogError go to Console.Error when true (exceptions always do).</summary>
        public static bool LogToConsole { get; set; }
        /// <summary>Exceptions thrown inside messages, coroutines and frame hooks (also printed to Console.Error); the last 1000.</summary>
        public static List<Exception> Exceptions { get; } = new List<Exception>();

        /// <summary>Runs one frame: time advances; Start; FixedUpdate; OnPhysics; Update; coroutines; Invoke timers;
        /// OnFrame; LateUpdate; WaitForEndOfFrame; destroys.</summary>
        public static void Step(float dt = 1f / 30f)
        {
            Step((double)dt);
        }

        static void Step(double dt)
        {
            if (dt < 0.0) dt = 0.0;
            Time.s_FrameCount++;
            Time.s_UnscaledDeltaTime = (float)dt;
            Time.s_DeltaTime = (float)(dt * Time.s_TimeScale);
            Time.d_Time += dt * Time.s_TimeScale;
            Time.d_UnscaledTime += dt;
            Time.s_Time = (float)Time.d_Time;
            Time.s_UnscaledTime = Time.s_Realtime = (float)Time.d_UnscaledTime;
            Time.s_SmoothDeltaTime = Time.s_FrameCount == 1 ? Time.s_DeltaTime : Time.s_SmoothDeltaTime + (Time.s_DeltaTime - Time.s_SmoothDeltaTime) * 0.2f;

            RunStarts();

            while (Time.d_FixedTime + Time.s_FixedDeltaTime <= Time.d_Time + 1e-5)
            {
                Time.d_FixedTime += Time.s_FixedDeltaTime;
                Time.s_FixedTime = (float)Time.d_FixedTime;
                Time.s_InFixedTimeStep = true;
                try
                {
                    CallAll(Messages.Kind.FixedUpdate);
                    Scheduler.RunAfterFixedUpdate();
                }
                finally { Time.s_InFixedTimeStep = false; }
            }
            Raise(OnPhysics);

            CallAll(Messages.Kind.Update);
            Scheduler.RunCoroutines();
            Scheduler.RunInvokes();
            Raise(OnFrame);
            CallAll(Messages.Kind.LateUpdate);
            Scheduler.RunEndOfFrame();
            World.FlushDestroys();
        }

        /// <summary>Runs frames of dt, the last one shorter if need be, until exactly that much unscaled time has passed.</summary>
        public static void Run(float seconds, float dt = 1f / 30f)
        {
            if (dt <= 0f) dt = 1f / 30f;
            double end = Time.d_UnscaledTime + seconds;
            while (!QuitRequested)
            {
                double left = end - Time.d_UnscaledTime;
                if (left <= 1e-9) break;
                if (left <= dt + 1e-6) { Step(left); break; }
                Step(dt);
            }
        }

        static void RunStarts()
        {
            for (int guard = 0; guard < 1000 && World.StartQueue.Count > 0; guard++)
            {
                var batch = World.StartQueue.ToArray();
                World.StartQueue.Clear();
                foreach (var b in batch)
                {
                    b.m_StartQueued = false;
                    if (b.m_Started || !b.m_EnabledState || b.m_Destroyed) continue;
                    b.m_Started = true;
                    if (b is MonoBehaviour) Messages.Call(b, Messages.Kind.Start);
                }
            }
        }

        static void CallAll(Messages.Kind kind)
        {
            foreach (var b in World.LiveSnapshot())
            {
                if (!b.m_EnabledState || !b.m_Started || b.m_Destroyed || !(b is MonoBehaviour)) continue;
                Messages.Call(b, kind);
            }
        }

        static void Raise(Action hook)
        {
            if (hook == null) return;
            foreach (Action a in hook.GetInvocationList())
            {
                try { a(); }
                catch (Exception e) { ReportException(e); }
            }
        }

        /// <summary>Prints an exception in Debug.LogException style to Console.Error and records it in Exceptions.</summary>
        public static void ReportException(Exception e)
        {
            lock (Exceptions)
            {
                if (Exceptions.Count >= 1000) Exceptions.RemoveAt(0);
                Exceptions.Add(e);
            }
            Console.Error.WriteLine(e.GetType().FullName + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }

        /// <summary>Destroys the scene's objects (not DontDestroyOnLoad ones) with their messages, then asks SceneLoader for the scene.</summary>
        public static void LoadScene(string name)
        {
            World.DestroySceneObjects(false, true);
            CurrentScene = name ?? "";
            SceneLoader?.Invoke(name);
        }

        /// <summary>For the SceneLoader: builds a scene from a Resources prefab whose children are the scene's root objects.</summary>
        public static void BuildScene(GameObject scene) => Cloner.InstantiateScene(scene);

        public static void LoadScene(int buildIndex)
        {
            if (buildIndex < 0 || buildIndex >= SceneNames.Count)
            {
                Debug.LogError("Cannot load scene: Invalid scene index " + buildIndex);
                return;
            }
            LoadScene(SceneNames[buildIndex]);
        }

        /// <summary>Sends OnApplicationPause(paused) to every active MonoBehaviour, as when the app goes to / comes back from the background.</summary>
        public static void Pause(bool paused)
        {
            foreach (var go in World.SceneSnapshot())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Messages.Call(mb, Messages.Kind.OnApplicationPause, paused);
            }
        }

        /// <summary>OnApplicationQuit to every active MonoBehaviour, then the world is torn down as the player
        /// does on quit (OnDisable, OnDestroy); sets QuitRequested.</summary>
        public static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            foreach (var go in World.SceneSnapshot())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Messages.Call(mb, Messages.Kind.OnApplicationQuit);
            }
            World.DestroySceneObjects(true, true);
        }

        /// <summary>Scene root objects in creation order.</summary>
        public static IEnumerable<GameObject> Roots() => World.Roots();

        /// <summary>Destroys every scene object at once (DontDestroyOnLoad ones too, without messages), clears the
        /// stand-in's state (coroutines, Invokes, pending destroys, loaded assets, keys, URLs, quit flag), resets time,
        /// reloads PlayerPrefs from the data folder, then raises OnReset.</summary>
        public static void Reset()
        {
            World.Clear();
            Scheduler.Clear();
            ResourceStore.Clear();
            Time.ResetClock();
            KeysDown.Clear();
            Reports.Clear();
            lock (Exceptions) Exceptions.Clear();
            QuitRequested = false;
            CurrentScene = "";
            PlayerPrefs.Unload();
            Raise(OnReset);
        }
    }
}
