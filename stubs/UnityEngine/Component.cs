// Stand-in for the Unity engine's Component (UnityEngine): a part of a GameObject, reaching its
// object, transform and sibling components.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken;
        internal bool started;
        // Whether OnEnable was the last of OnEnable/OnDisable that the engine sent.
        internal bool enabledState;

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go.transform; }
        }

        internal override string GetName()
        {
            return go.name;
        }

        internal override void SetName(string value)
        {
            go.name = value;
        }

        public string tag
        {
            get { return go.tag; }
            set { go.tag = value; }
        }

        // The engine's old shorthand for the object's active flag.
        public bool active
        {
            get { return go.activeSelf; }
            set { go.SetActive(value); }
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return go.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return go.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return go.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return go.GetComponentsInChildren<T>(includeInactive);
        }
    }
}
