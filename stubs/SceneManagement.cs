// Stand-in for Unity's scene management: scenes that the host registers with Engine.AddScene,
// loaded Single or Additive at the start of the next frame. Not Unity itself.
using System;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class AsyncOperation
    {
        internal int index;
        internal LoadSceneMode mode;
        public float progress;
        public bool isDone;
        public bool allowSceneActivation = true;

        // Loading advances a quarter a frame and holds at 0.9 until activation is allowed.
        internal void Step()
        {
            if (progress >= 0.9f && allowSceneActivation)
            {
                Engine.loads.Remove(this);
                Engine.LoadNow(index, mode);
                progress = 1f;
                isDone = true;
            }
            else progress = Math.Min(0.9f, progress + 0.25f);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public class Scene
    {
        public string name;
        public int buildIndex;
        public bool isLoaded;

        public GameObject[] GetRootGameObjects()
        {
            return Engine.objects.Where(g => !g.destroyed && g.transform.parent == null && g.sceneRoot == this).ToArray();
        }
    }

    public static class SceneManager
    {
        internal static readonly System.Collections.Generic.List<Scene> loaded = new System.Collections.Generic.List<Scene>();
        internal static Scene active;
        internal static Scene kept = new Scene { name = "DontDestroyOnLoad", isLoaded = true };

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            int index = Engine.scenes.FindIndex(s => s.name == sceneName);
            if (index < 0)
                Console.Error.WriteLine("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            else
                LoadScene(index, mode);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadSceneAsync(sceneBuildIndex, mode).progress = 0.9f;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= Engine.scenes.Count)
                throw new ArgumentException("Scene index " + sceneBuildIndex + " is not in the build settings");
            AsyncOperation op = new AsyncOperation { index = sceneBuildIndex, mode = mode };
            Engine.loads.Add(op);
            return op;
        }

        /// <summary>
        /// A name that is not loaded gives null here, while in Unity Scene is a struct and an
        /// invalid one is returned.
        /// </summary>
        public static Scene GetSceneByName(string name) { return loaded.FirstOrDefault(s => s.name == name); }
        public static Scene GetActiveScene() { return active; }

        public static void MergeScenes(Scene sourceScene, Scene destinationScene)
        {
            foreach (GameObject root in sourceScene.GetRootGameObjects()) root.sceneRoot = destinationScene;
            sourceScene.isLoaded = false;
            loaded.Remove(sourceScene);
        }

        /// <summary>
        /// The scene is unloaded at once and the operation comes back already done, while Unity
        /// unloads it over later frames.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            Unload(GetSceneByName(sceneName));
            return new AsyncOperation { progress = 1f, isDone = true };
        }

        internal static void Unload(Scene scene)
        {
            foreach (GameObject root in scene.GetRootGameObjects()) Engine.Kill(root);
            scene.isLoaded = false;
            loaded.Remove(scene);
            if (active == scene) active = loaded.FirstOrDefault();
        }
    }
}
