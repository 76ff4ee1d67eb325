// Stand-in for NavMeshSurface and NavMeshModifier (Unity's NavMeshComponents / AI Navigation package, namespace UnityEngine.AI): state holders; baking makes an empty NavMeshData.
using System;
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum CollectObjects { All = 0, Volume = 1, Children = 2 }

    public class NavMeshSurface : Behaviour
    {
        public Vector3 size { get; set; } = new Vector3(10f, 10f, 10f);
        public NavMeshData navMeshData { get; set; }

        public void BuildNavMesh() { navMeshData = new NavMeshData { name = name }; }
        public AsyncOperation UpdateNavMesh(NavMeshData data) { navMeshData = data ?? navMeshData ?? new NavMeshData(); var op = new AsyncOperation(); op.Complete(); return op; }
    }

    public class NavMeshModifier : Behaviour
    {
        public bool overrideArea { get; set; }
        public int area { get; set; }
    }
}
