// Stand-in for NavMeshSurface and NavMeshModifier (Unity's NavMeshComponents / AI Navigation package, namespace UnityEngine.AI): baking
// collects the surface's children (their meshes, or the tile prefab's unit square, each in its modifier's area) into a NavMeshData that
// NavMesh answers from; UpdateNavMesh collects them again.
using System;
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum CollectObjects { All = 0, Volume = 1, Children = 2 }

    public class NavMeshSurface : Behaviour
    {
        NavMeshData data;
        public Vector3 size { get; set; } = new Vector3(10f, 10f, 10f);
        public NavMeshData navMeshData { get => data; set { data = value; NavMesh.changes++; } }

        public void BuildNavMesh() { navMeshData = new NavMeshData { name = name }; navMeshData.Collect(this); NavMesh.Add(this); }
        public AsyncOperation UpdateNavMesh(NavMeshData data)
        {
            navMeshData = data ?? navMeshData ?? new NavMeshData();
            navMeshData.Collect(this);
            NavMesh.Add(this);
            var op = new AsyncOperation(); op.Complete(); return op;
        }
    }

    public class NavMeshModifier : Behaviour
    {
        public bool overrideArea { get; set; }
        public int area { get; set; }
    }
}
