// Stand-in for UnityEngine.SceneManagement's SceneManager and Scene: loading a scene tells the host
// through StandIn.Engine.LoadScene (which clears the scene and has the host build the new one);
// build indexes map to names through StandIn.Engine.SceneNames. LoadSceneAsync loads on a later frame.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        sealed class Pending
        {
            public string name;
            public int frame;
            public AsyncOperation op;
        }

        static readonly List<Pending> s_Pending = new List<Pending>();

        static SceneManager()
        {
            StandIn.Engine.OnReset += () => s_Pending.Clear();
        }

        /// <summary>The scene last loaded (before any load: build index 0, the boot scene the host builds).</summary>
        public static Scene GetActiveScene()
        {
            var names = StandIn.Engine.SceneNames;
            string name = StandIn.Engine.CurrentScene;
            if (string.IsNullOrEmpty(name) && names.Count > 0) name = names[0];
            return new Scene { name = name, buildIndex = names.IndexOf(name) };
        }

        public static void LoadScene(string sceneName)
        {
            StandIn.Engine.LoadScene(sceneName);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            StandIn.Engine.LoadScene(sceneBuildIndex);
        }

        /// <summary>Returns at once; the scene loads at the end of a following frame's Update and
        /// coroutines (StandIn.Engine.OnFrame), and the operation is then done (progress 1).</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            op.m_IsDone = false;
            if (s_Pending.Count == 0)
            {
                StandIn.Engine.OnFrame -= LoadPending;
                StandIn.Engine.OnFrame += LoadPending;
            }
            s_Pending.Add(new Pending { name = sceneName, frame = Time.frameCount, op = op });
            return op;
        }

        static void LoadPending()
        {
            while (s_Pending.Count > 0 && s_Pending[0].frame < Time.frameCount)
            {
                Pending p = s_Pending[0];
                s_Pending.RemoveAt(0);
                StandIn.Engine.LoadScene(p.name);
                p.op.Complete();
            }
            if (s_Pending.Count == 0) StandIn.Engine.OnFrame -= LoadPending;
        }
    }
}
