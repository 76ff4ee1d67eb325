// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine): scenes built by Engine.BuildScene.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal class Data { public int handle; public string name; public int build_index; public bool loaded; }
        sealed class LoadOp : AsyncOperation
        {
            public string name; public LoadSceneMode mode; public bool unload; public int frames;
        }

        static readonly List<Data> scenes = new List<Data>();
        static readonly List<string> build_names = new List<string>();
        static readonly List<LoadOp> pending = new List<LoadOp>();
        static int next_handle = 1;
        static Data active, ddol;
        internal static Data building;


        internal static Data Get(int handle)
        {
            if (handle == -1) return ddol;
            foreach (var d in scenes) if (d.handle == handle) return d;
            return null;
        }
        // The scene new objects go to: the one being built, else the active one (made on demand).
        internal static Scene Current
        {
            get
            {
                if (building != null) return new Scene(building.handle);
                if (active == null) { active = NewData("Untitled"); }
                return new Scene(active.handle);
            }
        }
        internal static Scene DontDestroyScene => new Scene(-1);
        static Data NewData(string name)
        {
            int bi = build_names.IndexOf(name);
            if (bi < 0) { bi = build_names.Count; build_names.Add(name); }
            var d = new Data { handle = next_handle++, name = name, build_index = bi, loaded = true };
            scenes.Add(d);
            return d;
        }
        internal static GameObject[] Roots(int handle)
        {
            var l = new List<GameObject>();
            foreach (var g in ObjectOps.AllLive()) if (g.scene_of.handle == handle && g.transform.parent == null) l.Add(g);
            return l.ToArray();
        }

        public static Scene GetActiveScene() => Current;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => pending.Add(new LoadOp { name = sceneName, mode = mode, frames = 99 });
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new LoadOp { name = sceneName, mode = mode };
            pending.Add(op);
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new LoadOp { name = sceneName, unload = true };
            pending.Add(op);
            return op;
        }

        // Called by Engine.Step at the start of a frame: async loads report 0.9 first, then activate when allowed.
        internal static void ProcessPending()
        {
            foreach (var op in pending.ToArray())
            {
                if (op.frames++ == 0) { op.progress = 0.9f; continue; }
                if (!op.unload && !op.allowSceneActivation) continue;
                pending.Remove(op);
                if (op.unload) Unload(op.name); else Load(op.name, op.mode);
                op.Complete();
            }
        }

        static void Unload(string name)
        {
            var d = scenes.Find(s => s.name == name);
            if (d == null) return;
            foreach (var g in Roots(d.handle)) ObjectOps.DestroyNow(g);
            d.loaded = false;
            scenes.Remove(d);
            if (active == d)
            {
                // Unloading the last scene is allowed here and leaves no active scene until
                // Current makes an "Untitled" one. Unity refuses to unload the last loaded scene.
                active = scenes.Count > 0 ? scenes[scenes.Count - 1] : null;
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var d in scenes.ToArray()) Unload(d.name);
            // Any name creates a new scene, and a name not seen before gets a new build index.
            // Unity logs an error and loads nothing for a scene that is not in the build settings.
            var nd = NewData(name);
            if (mode == LoadSceneMode.Single || active == null)
            {
                active = nd;
                Time.level_t = Time.t;
            }
            var prev = building; building = nd;
            try { Engine.BuildScene?.Invoke(name); }
            catch (Exception e) { Debug.LogException(e); }
            finally { building = prev; }
        }

        internal static void Reset()
        {
            scenes.Clear(); pending.Clear(); active = null; building = null;
            ddol = new Data { handle = -1, name = "DontDestroyOnLoad", build_index = -1, loaded = true };
        }
        static SceneManager() { Reset(); }
    }
}
