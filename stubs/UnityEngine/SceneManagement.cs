/*
 * Stand-in for the Unity engine: scenes. Loading a scene raises sceneLoaded, and the objects made
 * while it is raised belong to that scene; unloading a scene destroys its objects. A load happens
 * in the frame loop, LoadScene's in the coming frame and an asynchronous one once its activation is
 * allowed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal class SceneData
    {
        public string name;
    }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) => this.data = data;
        public string name => data?.name;
        public bool isLoaded => data != null && SceneManager.scenes.Contains(data);
    }

    public static class SceneManager
    {
        internal static List<SceneData> scenes;
        internal static SceneData active, loading;
        private static List<AsyncOperation> pending;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        static SceneManager() => Reset();

        internal static void Reset()
        {
            active = new SceneData { name = "main" };
            scenes = new List<SceneData> { active };
            loading = null;
            pending = new List<AsyncOperation>();
            sceneLoaded = null;
        }

        public static int sceneCount => scenes.Count;
        public static Scene GetSceneAt(int index) => new Scene(scenes[index]);

        // The newest scene of that name, so that a zone loaded again is found rather than its old copy.
        public static Scene GetSceneByName(string name) => new Scene(scenes.LastOrDefault(s => s.name == name));

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            active = scene.data;
            return true;
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(sceneName, mode);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var operation = new AsyncOperation(() => Load(sceneName, mode));
            pending.Add(operation);
            return operation;
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var old in scenes.ToArray()) Unload(old);
            }
            var scene = new SceneData { name = sceneName };
            scenes.Add(scene);
            if (active == null) active = scene;
            var outer = loading;
            loading = scene;
            try { sceneLoaded?.Invoke(new Scene(scene), mode); }
            finally { loading = outer; }
        }

        // The oldest scene of that name.
        public static bool UnloadScene(string sceneName)
        {
            var scene = scenes.FirstOrDefault(s => s.name == sceneName);
            if (scene == null) return false;
            Unload(scene);
            return true;
        }

        private static void Unload(SceneData scene)
        {
            scenes.Remove(scene);
            foreach (var obj in Engine.objects.Where(o => o.sceneData == scene).ToArray()) Engine.DestroyNow(obj);
            if (active == scene) active = scenes.FirstOrDefault();
        }

        internal static void CarryOutLoads()
        {
            foreach (var operation in pending.Where(o => o.allowSceneActivation).ToArray())
            {
                pending.Remove(operation);
                operation.load();
                operation.isDone = true;
            }
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation
    {
        internal readonly System.Action load;
        public bool allowSceneActivation = true;
        public bool isDone { get; internal set; }

        internal AsyncOperation(System.Action load) => this.load = load;
    }
}
