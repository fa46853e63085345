// Stand-in for the Unity engine's Renderer (UnityEngine): draws nothing; keeps whether it is enabled
// and its world bounds (a point at the object's position unless something sets them).
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Bounds? _bounds;

        public bool enabled { get; set; } = true;

        public Bounds bounds
        {
            get { return _bounds ?? new Bounds(transform.position, Vector3.zero); }
            set { _bounds = value; }
        }
    }
}
