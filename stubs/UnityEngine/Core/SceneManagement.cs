// Stand-in for Unity's UnityEngine.SceneManagement: keeps the list of loaded scenes by name; a scene's contents are the objects its view
// description "Scenes/<name>" holds, created when it loads and destroyed when it unloads (engine stand-in; see README).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene : IEquatable<Scene>
    {
        readonly string m_Name;
        internal Scene(string name) => m_Name = name;

        public string name => m_Name;
        /// <summary>
        /// The path is always built under Assets/Scenes from the name, whereas Unity reports the
        /// scene asset's real path.
        /// </summary>
        public string path => m_Name == null ? null : "Assets/Scenes/" + m_Name + ".unity";
        public bool isLoaded => m_Name != null && SceneManager.s_Loaded.Contains(m_Name);
        public int handle => m_Name == null ? 0 : m_Name.GetHashCode();
        public bool IsValid() => m_Name != null;

        public bool Equals(Scene other) => m_Name == other.m_Name;
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => handle;
        public static bool operator ==(Scene a, Scene b) => a.Equals(b);
        public static bool operator !=(Scene a, Scene b) => !a.Equals(b);
    }

    public static class SceneManager
    {
        internal static readonly List<string> s_Loaded = new List<string>();
        static readonly HashSet<string> s_Pending = new HashSet<string>();
        static readonly Dictionary<string, GameObject> s_Contents = new Dictionary<string, GameObject>();
        static string s_Active;

        public static int sceneCount => s_Loaded.Count;

        public static Scene GetActiveScene() => s_Active == null ? default : new Scene(s_Active);

        public static Scene GetSceneByName(string name) =>
            s_Loaded.Contains(name) || s_Pending.Contains(name) ? new Scene(name) : default;

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            s_Active = scene.name;
            return true;
        }

        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName, mode);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            s_Pending.Add(sceneName);
            return new AsyncOperation(() =>
            {
                s_Pending.Remove(sceneName);
                if (mode == LoadSceneMode.Single)
                {
                    foreach (var loaded in s_Loaded.ToArray()) DestroyContents(loaded);
                    s_Loaded.Clear();
                    s_Active = sceneName;
                    Time.s_LevelLoadTime = Time.s_Time;
                }
                // Any name is accepted and counted as loaded, even with no Scenes/ view
                // description to instantiate; Unity logs an error for a scene not in the build.
                if (!s_Loaded.Contains(sceneName)) s_Loaded.Add(sceneName);
                if (s_Active == null) s_Active = sceneName;
                var contents = Resources.Load<GameObject>("Scenes/" + sceneName);
                if (contents != null && !s_Contents.ContainsKey(sceneName))
                {
                    s_Contents[sceneName] = Object.Instantiate(contents);
                    s_Contents[sceneName].name = sceneName;
                }
            });
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            if (!s_Loaded.Contains(sceneName) && !s_Pending.Contains(sceneName))
            {
                Debug.LogWarning("Scene to unload is invalid: " + sceneName);
                return null;
            }
            // The last loaded scene can be unloaded here, leaving no active scene, whereas Unity
            // refuses to unload the only loaded scene.
            return new AsyncOperation(() =>
            {
                if (!s_Loaded.Remove(sceneName)) return;
                DestroyContents(sceneName);
                if (s_Active == sceneName) s_Active = s_Loaded.Count > 0 ? s_Loaded[0] : null;
            });
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene) => UnloadSceneAsync(scene.name);

        static void DestroyContents(string sceneName)
        {
            if (s_Contents.TryGetValue(sceneName, out var contents)) Object.Destroy(contents);
            s_Contents.Remove(sceneName);
        }

        internal static void Reset()
        {
            s_Contents.Clear();
            s_Loaded.Clear();
            s_Pending.Clear();
            s_Active = null;
        }
    }
}
