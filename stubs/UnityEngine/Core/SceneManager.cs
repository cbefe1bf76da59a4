// Stand-in for the Unity engine: UnityEngine.SceneManagement (scenes without content; a single load clears the non-kept objects).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal string m_Name;
        internal int m_BuildIndex;

        public string name
        {
            get { return m_Name ?? ""; }
        }

        public int buildIndex
        {
            get { return m_Name == null ? -1 : m_BuildIndex; }
        }
    }

    public static class SceneManager
    {
        static Scene s_Active;
        static readonly List<string> s_Names = new List<string>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> s_Pending = new List<(string, LoadSceneMode, AsyncOperation)>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return s_Active;
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadSceneAsync(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            AsyncOperation op = new AsyncOperation();
            s_Pending.Add((sceneName, mode, op));
            return op;
        }

        /// <summary>Runs at the end of the frame: the loads asked for during it.</summary>
        internal static void ProcessPending()
        {
            while (s_Pending.Count > 0)
            {
                var (name, mode, op) = s_Pending[0];
                s_Pending.RemoveAt(0);
                if (mode == LoadSceneMode.Single)
                {
                    foreach (GameObject go in World.objects.ToArray())
                    {
                        if (go.m_Transform.m_Parent == null && !go.m_DontDestroy)
                        {
                            World.DestroyNow(go);
                        }
                    }
                }
                if (!s_Names.Contains(name))
                {
                    s_Names.Add(name);
                }
                Scene scene = new Scene { m_Name = name, m_BuildIndex = s_Names.IndexOf(name) };
                if (mode == LoadSceneMode.Single)
                {
                    s_Active = scene;
                }
                op.m_Done = true;
                try
                {
                    sceneLoaded?.Invoke(scene, mode);
                }
                catch (Exception e)
                {
                    StandIn.Engine.Report(e);
                }
                foreach (Component c in World.components.ToArray())
                {
                    var m = Messages.Find(c.GetType(), "OnLevelWasLoaded", 1);
                    if (m != null && !c.m_Destroyed && c is MonoBehaviour)
                    {
                        Messages.Invoke(c, m, new object[] { scene.buildIndex });
                    }
                }
            }
        }

        internal static void Reset()
        {
            s_Active = default(Scene);
            s_Pending.Clear();
            sceneLoaded = null;
        }
    }
}
