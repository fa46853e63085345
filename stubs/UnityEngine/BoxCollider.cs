// Stand-in for the Unity engine's BoxCollider (UnityEngine): a box of the given size around a local
// centre; its bounds follow the object's position and scale.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; } = Vector3.zero;

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = WorldScale();
                Vector3 worldSize = Vector3.Scale(size, scale);
                worldSize = new Vector3(System.Math.Abs(worldSize.x), System.Math.Abs(worldSize.y), System.Math.Abs(worldSize.z));
                return new Bounds(transform.position + Vector3.Scale(center, scale), worldSize);
            }
        }
    }
}
