// Stand-in for UnityEngine.SceneManagement (not Unity's code): scene loading by name or build index. Scenes are not
// files here: a load destroys the current scene's objects, makes the new one active and runs what the host registered.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> setups = new Dictionary<string, Action>();
        static readonly List<KeyValuePair<string, AsyncOperation>> pending = new List<KeyValuePair<string, AsyncOperation>>();
        static string activeName;

        // Not Unity API: the build list (index -> scene name) and the setup run when a scene of that name loads.
        public static List<string> buildScenes = new List<string>();
        public static void Register(string name, Action setup) { setups[name] = setup; }

        // Part of FrameLoop.Reset: no load left pending and no scene active.
        internal static void Reset() { pending.Clear(); activeName = null; }

        // Asynchronous loads finish at the start of the next frame whose operation allows activation.
        static SceneManager()
        {
            FrameLoop.FrameStarted += () =>
            {
                foreach (var p in pending.ToArray())
                {
                    if (!p.Value.allowSceneActivation) continue;
                    pending.Remove(p);
                    Load(p.Key);
                    p.Value.isDone = true;
                }
            };
        }

        // Before any load the active scene is the first of the build list (or an unnamed one).
        public static Scene GetActiveScene()
        {
            string name = activeName ?? (buildScenes.Count > 0 ? buildScenes[0] : "");
            return new Scene(name, buildScenes.IndexOf(name));
        }

        public static void LoadScene(string sceneName) { Load(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { string n = NameOf(sceneBuildIndex); if (n != null) Load(n); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return Queue(sceneName); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            string n = NameOf(sceneBuildIndex);
            return n == null ? null : Queue(n);
        }

        static string NameOf(int index)
        {
            if (index >= 0 && index < buildScenes.Count) return buildScenes[index];
            Debug.LogError("Scene with build index " + index + " couldn't be loaded because it is not in the build list.");
            return null;
        }

        static AsyncOperation Queue(string name)
        {
            AsyncOperation op = new AsyncOperation();
            pending.Add(new KeyValuePair<string, AsyncOperation>(name, op));
            return op;
        }

        static void Load(string name)
        {
            FrameLoop.UnloadScene();
            activeName = name;
            Action setup;
            if (setups.TryGetValue(name, out setup)) setup?.Invoke();
        }
    }
}
