// Stand-in for UnityEngine.Collider and MeshCollider (Unity engine, 3D physics): state holders; no 3D queries.
namespace UnityEngine
{
    public class Collider : Component
    {
        /// <summary>
        /// This is a zero-size box at the object's position, while Unity gives the collider's real
        /// world extents.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public override Bounds bounds
        {
            get
            {
                if (sharedMesh == null) return base.bounds;
                Bounds lb = sharedMesh.bounds;
                var m = transform.localToWorldMatrix;
                var b = new Bounds(m.MultiplyPoint3x4(lb.min), Vector3.zero);
                b.Encapsulate(m.MultiplyPoint3x4(lb.max));
                return b;
            }
        }
    }
}
