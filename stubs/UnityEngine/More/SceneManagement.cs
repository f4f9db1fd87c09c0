// Stand-in for UnityEngine (Unity is not rebuilt): UnityEngine.SceneManagement. There is no scene data: the first
// scene (the one the host builds, build index 0) is active from the start; loading a scene by name or index makes it
// the active scene and raises sceneLoaded, and the asynchronous load reports done. The first scene raises sceneLoaded
// on the first frame, as Unity does after its objects' Awake/OnEnable and before their Start (PlayerLoopHost.Frame).
// A single-mode load of the first scene that the host built (PlayerLoopHost.LoadFirstScene) builds it again at the next
// frame's start, once its objects have gone; any other load destroys or creates nothing.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene : IEquatable<Scene>
    {
        private readonly int m_Handle;
        private readonly string m_Name;
        private readonly int m_BuildIndex;

        internal Scene(int handle, string name, int buildIndex)
        {
            m_Handle = handle;
            m_Name = name;
            m_BuildIndex = buildIndex;
        }

        public int handle => m_Handle;
        public string name => m_Name;
        public string path => m_Name != null ? "Assets/Scenes/" + m_Name + ".unity" : null;
        public int buildIndex => m_Name != null ? m_BuildIndex : -1;
        public bool isLoaded => m_Handle != 0 && SceneManager.IsLoaded(this);
        public bool isDirty => false;
        public int rootCount => 0;
        public bool IsValid() => m_Handle != 0;

        public GameObject[] GetRootGameObjects() => new GameObject[0];

        public bool Equals(Scene other) => m_Handle == other.m_Handle;
        public override bool Equals(object other) => other is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
        public static bool operator ==(Scene lhs, Scene rhs) => lhs.m_Handle == rhs.m_Handle;
        public static bool operator !=(Scene lhs, Scene rhs) => lhs.m_Handle != rhs.m_Handle;
    }

    public static class SceneManager
    {
        /// <summary>The name of build index 0 when nothing else is known.</summary>
        internal const string FirstSceneName = "Main";

        private static readonly List<Scene> s_loaded = new List<Scene>();
        private static Scene s_active;
        private static int s_nextHandle;

        static SceneManager()
        {
            s_active = NewScene(FirstSceneName, 0);
            s_loaded.Add(s_active);
        }

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        private static bool s_firstSceneLoaded;

        /// <summary>Creates the first scene's objects (the host's, PlayerLoopHost.LoadFirstScene); null: the host built it alone.</summary>
        internal static Action s_buildFirstScene;
        private static bool s_firstScenePending;

        /// <summary>A single-mode load of the first scene asked since the last frame (PlayerLoopHost.Frame, at its start): the
        /// scene's objects go (but those DontDestroyOnLoad keeps), the host builds them again, and its sceneLoaded follows.</summary>
        internal static void LoadPendingFirstScene()
        {
            if (!s_firstScenePending) return;
            s_firstScenePending = false;
            foreach (GameObject root in UnityRuntime.Roots.ToArray())
            {
                if (root.m_KeptOnLoad) continue;
                try { Object.DestroyImmediate(root); }
                catch (Exception e) { Debug.LogException(e); }
            }
            var old = s_active;
            s_loaded.Clear();
            sceneUnloaded?.Invoke(old);
            s_active = NewScene(FirstSceneName, 0);
            s_loaded.Add(s_active);
            activeSceneChanged?.Invoke(old, s_active);
            s_buildFirstScene();
            s_firstSceneLoaded = false;
        }

        /// <summary>sceneLoaded for the first scene, once (PlayerLoopHost.Frame, before the Start calls).</summary>
        internal static void RaiseFirstSceneLoaded()
        {
            if (s_firstSceneLoaded) return;
            s_firstSceneLoaded = true;
            try { sceneLoaded?.Invoke(s_active, LoadSceneMode.Single); }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>A new start (PlayerLoopHost.Reset): no listeners, the first scene not loaded yet.</summary>
        internal static void Reset()
        {
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
            s_firstSceneLoaded = false;
            s_buildFirstScene = null;
            s_firstScenePending = false;
        }

        public static int sceneCount => s_loaded.Count;
        public static int sceneCountInBuildSettings => 1;

        internal static bool IsLoaded(Scene scene) => s_loaded.Contains(scene);

        private static Scene NewScene(string name, int buildIndex) => new Scene(++s_nextHandle, name, buildIndex);

        public static Scene GetActiveScene() => s_active;

        public static bool SetActiveScene(Scene scene)
        {
            if (!IsLoaded(scene)) return false;
            var old = s_active;
            s_active = scene;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }

        public static Scene GetSceneAt(int index) => s_loaded[index];

        public static Scene GetSceneByName(string name)
        {
            foreach (var s in s_loaded) if (s.name == name) return s;
            return default;
        }

        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            foreach (var s in s_loaded) if (s.buildIndex == buildIndex) return s;
            return default;
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => Load(sceneName, IndexOf(sceneName), mode);

        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) =>
            Load(sceneBuildIndex == 0 ? FirstSceneName : "Scene" + sceneBuildIndex, sceneBuildIndex, mode);

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            LoadScene(sceneName, mode);
            return new SceneLoadOperation();
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            LoadScene(sceneBuildIndex, mode);
            return new SceneLoadOperation();
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            Unload(GetSceneByName(sceneName));
            return new SceneLoadOperation();
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            Unload(scene);
            return new SceneLoadOperation();
        }

        private static int IndexOf(string sceneName)
        {
            foreach (var s in s_loaded) if (s.name == sceneName) return s.buildIndex;
            return sceneName == FirstSceneName ? 0 : -1;
        }

        private static void Load(string name, int buildIndex, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single && buildIndex == 0 && s_buildFirstScene != null)
            {
                s_firstScenePending = true;
                return;
            }
            var scene = NewScene(name, buildIndex);
            if (mode == LoadSceneMode.Single)
            {
                var old = s_loaded.ToArray();
                s_loaded.Clear();
                foreach (var s in old) sceneUnloaded?.Invoke(s);
                s_loaded.Add(scene);
                var previous = s_active;
                s_active = scene;
                sceneLoaded?.Invoke(scene, mode);
                activeSceneChanged?.Invoke(previous, scene);
            }
            else
            {
                s_loaded.Add(scene);
                sceneLoaded?.Invoke(scene, mode);
            }
        }

        private static void Unload(Scene scene)
        {
            if (s_loaded.Remove(scene)) sceneUnloaded?.Invoke(scene);
        }

        private sealed class SceneLoadOperation : AsyncOperation
        {
            public SceneLoadOperation() : base(true) { }
        }
    }
}
