// Stand-in for the Unity engine's SceneManagement (working: scenes built by the host's registered builders).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal sealed class SceneData
    {
        static int s_NextHandle;
        public readonly int handle = ++s_NextHandle;
        public string name;
        public int buildIndex;
        public bool loaded, building;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneData m_Data;

        internal Scene(SceneData data) { m_Data = data; }

        public string name { get { return m_Data == null ? "" : m_Data.name; } }
        public int buildIndex { get { return m_Data == null ? -1 : m_Data.buildIndex; } }
        public bool IsValid() { return m_Data != null; }

        public bool Equals(Scene other) { return m_Data == other.m_Data; }
        public override bool Equals(object obj) { return obj is Scene s && Equals(s); }
        public override int GetHashCode() { return m_Data == null ? 0 : m_Data.handle; }
        public static bool operator ==(Scene a, Scene b) { return a.m_Data == b.m_Data; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Data != b.m_Data; }
    }

    public static class SceneManager
    {
        sealed class Entry { public string name; public int index; public Action build; }

        sealed class Request
        {
            public Entry entry;
            public LoadSceneMode mode;
            public AsyncOperation op;
        }

        static readonly List<Entry> s_Registered = new List<Entry>();
        static readonly List<SceneData> s_Loaded = new List<SceneData>();
        static readonly List<SceneData> s_Building = new List<SceneData>();
        static readonly List<Request> s_Requests = new List<Request>();
        static SceneData s_Active, s_DontDestroy;

        /// <summary>
        /// Only sceneLoaded is raised here; Unity's SceneManager also has sceneUnloaded and
        /// activeSceneChanged, which this stub does not offer.
        /// </summary>
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Host: registers the code that builds a scene (creates its GameObjects and sets their fields).</summary>
        public static void Register(string name, int buildIndex, Action build)
        {
            s_Registered.RemoveAll(e => e.name == name || (buildIndex >= 0 && e.index == buildIndex));
            s_Registered.Add(new Entry { name = name, index = buildIndex, build = build });
        }

        public static int sceneCount { get { return s_Loaded.Count; } }

        public static Scene GetActiveScene() { return new Scene(s_Active); }

        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData s in s_Loaded) if (s.name == name) return new Scene(s);
            return new Scene();
        }

        public static Scene GetSceneByBuildIndex(int index)
        {
            foreach (SceneData s in s_Loaded) if (s.buildIndex == index) return new Scene(s);
            return new Scene();
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (scene.m_Data == null || !scene.m_Data.loaded) return false;
            s_Active = scene.m_Data;
            return true;
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Enqueue(Find(sceneName, -1), mode, null); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Enqueue(Find(null, sceneBuildIndex), mode, null); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Enqueue(Find(sceneName, -1), mode, new AsyncOperation()); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return Enqueue(Find(null, sceneBuildIndex), mode, new AsyncOperation()); }

        public static bool UnloadScene(string sceneName) { return Unload(GetSceneByName(sceneName).m_Data); }
        public static bool UnloadScene(int sceneBuildIndex) { return Unload(GetSceneByBuildIndex(sceneBuildIndex).m_Data); }
        public static bool UnloadScene(Scene scene) { return Unload(scene.m_Data); }

        static Entry Find(string name, int index)
        {
            foreach (Entry e in s_Registered)
                if (name != null ? e.name == name : e.index == index) return e;
            // An unregistered name or index throws ArgumentException here, whereas Unity logs an
            // error instead and its LoadSceneAsync returns null.
            throw new ArgumentException("Scene '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been registered (SceneManager.Register)");
        }

        static AsyncOperation Enqueue(Entry e, LoadSceneMode mode, AsyncOperation op)
        {
            s_Requests.Add(new Request { entry = e, mode = mode, op = op });
            return op;
        }

        static bool Unload(SceneData s)
        {
            if (s == null || !s.loaded) return false;
            foreach (GameObject root in s.roots.ToArray()) Engine.DestroyNow(root);
            s.loaded = false;
            s_Loaded.Remove(s);
            if (s_Active == s) s_Active = s_Loaded.Count > 0 ? s_Loaded[0] : null;
            return true;
        }

        /// <summary>Engine: runs the queued loads at the end of a frame (sync loads at once; async ones over a few frames).</summary>
        internal static void ProcessLoads()
        {
            foreach (Request r in s_Requests.ToArray())
                if (r.op == null) { s_Requests.Remove(r); Load(r.entry, r.mode); }
            if (s_Requests.Count == 0) return;
            Request q = s_Requests[0];
            if (q.op.m_Progress < 0.9f)
            {
                // Progress rises by a fixed 0.3 per call and stops at 0.9 (0.3, 0.6, 0.9), so an
                // async load runs on its fourth call at the earliest, unlike Unity, where progress
                // follows the real loading work.
                q.op.m_Progress = Math.Min(0.9f, q.op.m_Progress + 0.3f);
                return;
            }
            if (!q.op.allowSceneActivation) return;
            s_Requests.RemoveAt(0);
            Load(q.entry, q.mode);
            q.op.Finish();
        }

        static void Load(Entry e, LoadSceneMode mode)
        {
            Debug.Log("[scene] load " + e.name + " (" + e.index + ", " + mode + ")");
            if (mode == LoadSceneMode.Single)
                foreach (SceneData old in s_Loaded.ToArray()) Unload(old);
            SceneData s = new SceneData { name = e.name, buildIndex = e.index, loaded = true, building = true };
            s_Loaded.Add(s);
            if (mode == LoadSceneMode.Single || s_Active == null) s_Active = s;
            s_Building.Add(s);
            try
            {
                e.build?.Invoke();
            }
            finally
            {
                s_Building.Remove(s);
                s.building = false;
            }
            foreach (GameObject root in s.roots.ToArray()) Engine.RefreshTree(root);
            Engine.Raise(sceneLoaded, new Scene(s), mode);
        }

        internal static SceneData SceneForNew()
        {
            if (s_Building.Count > 0) return s_Building[s_Building.Count - 1];
            if (s_Active == null)
            {
                s_Active = new SceneData { name = "Untitled", buildIndex = -1, loaded = true };
                s_Loaded.Add(s_Active);
            }
            return s_Active;
        }

        internal static void MoveToDontDestroy(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.m_GameObject;
            if (go == null) return;
            // The object's root is moved, whereas Unity's DontDestroyOnLoad only acts on root
            // objects and logs a warning when given a child.
            go = go.RootObject;
            if (go.m_Scene == null) return;
            if (s_DontDestroy == null) s_DontDestroy = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, loaded = true };
            go.m_Scene.roots.Remove(go);
            go.m_Scene = s_DontDestroy;
            s_DontDestroy.roots.Add(go);
        }

        /// <summary>Loaded scenes plus the DontDestroyOnLoad objects.</summary>
        internal static List<SceneData> AllLive()
        {
            List<SceneData> list = new List<SceneData>(s_Loaded);
            if (s_DontDestroy != null) list.Add(s_DontDestroy);
            return list;
        }

        internal static void ResetAll()
        {
            s_Registered.Clear();
            s_Loaded.Clear();
            s_Building.Clear();
            s_Requests.Clear();
            s_Active = null;
            s_DontDestroy = null;
            sceneLoaded = null;
        }
    }
}
