// Stand-in for UnityEngine.SceneManagement.Scene / LoadSceneMode (Unity engine).
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }
    public enum UnloadSceneOptions { None = 0, UnloadAllEmbeddedSceneObjects = 1 }

    public struct Scene
    {
        internal int handle;
        internal Scene(int handle) { this.handle = handle; }
        internal SceneManager.Data data => SceneManager.Get(handle);
        public string name => data?.name;
        public override int GetHashCode() => handle;
        public override bool Equals(object other) => other is Scene s && s.handle == handle;
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
    }
}
