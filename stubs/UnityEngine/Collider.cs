// Stand-in for the Unity engine's Collider (UnityEngine): keeps whether it is enabled and its world
// bounds; there is no physics, so nothing collides.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        // The object's scale in the world: its own local scale times its parents'.
        internal Vector3 WorldScale()
        {
            Vector3 scale = Vector3.one;
            for (Transform t = transform; t != null; t = t.parent)
            {
                scale = Vector3.Scale(scale, t.localScale);
            }
            return scale;
        }
    }
}
