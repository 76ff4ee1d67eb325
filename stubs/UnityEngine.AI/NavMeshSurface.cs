// Stand-in for NavMeshSurface and NavMeshModifier (Unity's NavMeshComponents / AI Navigation package, namespace UnityEngine.AI): state holders; baking makes an empty NavMeshData.
using System;
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum CollectObjects { All = 0, Volume = 1, Children = 2 }

    public class NavMeshSurface : Behaviour
    {
        public static List<NavMeshSurface> activeSurfaces { get; } = new List<NavMeshSurface>();
        public int agentTypeID { get; set; }
        public CollectObjects collectObjects { get; set; }
        public Vector3 size { get; set; } = new Vector3(10f, 10f, 10f);
        public Vector3 center { get; set; } = new Vector3(0f, 2f, 0f);
        public LayerMask layerMask { get; set; } = -1;
        public int defaultArea { get; set; }
        public bool ignoreNavMeshAgent { get; set; } = true;
        public bool ignoreNavMeshObstacle { get; set; } = true;
        public bool overrideTileSize { get; set; }
        public int tileSize { get; set; } = 256;
        public bool overrideVoxelSize { get; set; }
        public float voxelSize { get; set; }
        public bool buildHeightMesh { get; set; }
        public NavMeshData navMeshData { get; set; }

        public void BuildNavMesh() { navMeshData = new NavMeshData { name = name }; }
        public AsyncOperation UpdateNavMesh(NavMeshData data) { navMeshData = data ?? navMeshData ?? new NavMeshData(); var op = new AsyncOperation(); op.Complete(); return op; }
        public void AddData() { }
        public void RemoveData() { navMeshData = null; }
    }

    public class NavMeshModifier : Behaviour
    {
        public bool overrideArea { get; set; }
        public int area { get; set; }
        public bool ignoreFromBuild { get; set; }
        public bool AffectsAgentType(int agentTypeID) => true;
    }
}
