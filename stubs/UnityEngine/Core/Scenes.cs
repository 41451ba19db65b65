// Stand-in for the engine's SceneManager and Resources: scenes and assets are builders and objects the start registers.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public static class Resources
    {
        static readonly List<(string path, object asset)> assets = new List<(string, object)>();

        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go) MakeAsset(go);
            assets.Add((path, asset));
        }
        public static void Register(string path, Func<GameObject> build) => assets.Add((path, build));
        internal static void Clear() => assets.Clear();

        // Takes a live object out of the world: it becomes a prefab that is only copied.
        static void MakeAsset(GameObject go)
        {
            go.isAsset = true;
            Engine.objects.Remove(go);
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour mb) Engine.behaviours.Remove(mb);
                if (c is Collider col) Physics.colliders.Remove(col);
            }
            foreach (Transform child in go.transform.children) MakeAsset(child.gameObject);
        }

        static Object Resolve(object asset)
        {
            if (!(asset is Func<GameObject> build)) return (Object)asset;
            // Each Load of a builder path builds a new prefab here, so two loads give different
            // objects, unlike Unity, which returns the same loaded asset.
            GameObject prefab = Engine.Build(build, true);
            if (prefab != null) prefab.builder = build;
            return prefab;
        }

        static Object As(Object o, Type type) =>
            o == null ? null : type.IsInstanceOfType(o) ? o : (o as GameObject)?.GetComponent(type);

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        static Object Load(string path, Type type)
        {
            foreach (var a in assets.Where(a => a.path == path))
                if (As(Resolve(a.asset), type) is Object o) return o;
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        static Object[] LoadAll(string path, Type type)
        {
            string folder = path.TrimEnd('/');
            return assets.Where(a => folder == "" || a.path == folder || a.path.StartsWith(folder + "/"))
                .Select(a => As(Resolve(a.asset), type)).Where(o => o != null).ToArray();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static Scene active;
        static string pendingName;
        static AsyncOperation pendingOp;

        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static void Register(string sceneName, Action build) => scenes.Add((sceneName, build));
        internal static void Clear()
        {
            scenes.Clear();
            active = default;
            pendingName = null; pendingOp = null;
            activeSceneChanged = null;
        }

        /// <summary>
        /// Before the first pending load runs, this returns a default Scene with a null name; Unity
        /// always has an active scene.
        /// </summary>
        public static Scene GetActiveScene() => active;

        // As in the engine, the load happens at the start of the next frame.
        public static void LoadScene(string sceneName) { pendingName = sceneName; pendingOp = null; }
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            return pendingOp = new AsyncOperation();
        }

        internal static void LoadPending()
        {
            if (pendingName == null) return;
            string name = pendingName;
            AsyncOperation op = pendingOp;
            pendingName = null; pendingOp = null;
            int index = scenes.FindIndex(s => s.name == name);
            if (index < 0) { Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered."); return; }

            foreach (GameObject go in Engine.Live().Where(g => g.transform.parent == null && !g.keepOnLoad).ToArray())
                Engine.DestroyNow(go);
            Scene old = active;
            active = new Scene { name = name };
            Engine.levelLoadTime = Time.time;
            Engine.Build(() => { scenes[index].build(); return 0; });
            if (op != null) op.isDone = true;
            activeSceneChanged?.Invoke(old, active);
        }
    }
}
