// Stand-in for the Unity engine's GameObject (UnityEngine): a named object in the scene holding a
// Transform and components, active or not, with tag and layer.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        // Made by the stand-in in place of a scene or prefab object: it answers GetComponent (and
        // Transform.Find/GetChild) by adding what it lacks, as the prefab would have held it.
        internal bool placeholder;
        internal bool activeSelfFlag = true;
        internal bool destroying;
        private readonly Transform _transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            _transform = new Transform();
            _transform.go = this;
            components.Add(_transform);
            EngineLoop.gameObjects.Add(this);
            EngineLoop.components.Add(_transform);
        }

        internal static GameObject MakePlaceholder(string name)
        {
            return new GameObject(name) { placeholder = true };
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any string is accepted here; Unity throws when the tag is not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public bool activeSelf
        {
            get { return activeSelfFlag; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; t != null; t = t.parentTransform)
                {
                    if (!t.go.activeSelfFlag)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            // Unity throws a MissingReferenceException when SetActive is called on a destroyed
            // object; this stub just ignores the call.
            if (activeSelfFlag == value || destroyed)
            {
                return;
            }
            activeSelfFlag = value;
            LifeCycle.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T), 0);
        }

        // Adds a component as the engine does: the components it requires first, then the scene's
        // wiring of its empty fields, then Awake/OnEnable when the object is active.
        public Component AddComponent(Type type)
        {
            return AddComponent(type, 0);
        }

        internal Component AddComponent(Type type, int depth)
        {
            foreach (RequireComponentAttribute req in type.GetCustomAttributes(typeof(RequireComponentAttribute), true))
            {
                foreach (Type needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (needed != null && FindComponent(needed) == null && CanAdd(needed))
                    {
                        AddComponent(needed, depth);
                    }
                }
            }
            Component c = Attach(type);
            if (depth <= Wiring.MaxDepth)
            {
                Wiring.Fill(c, depth);
            }
            LifeCycle.Refresh(c);
            return c;
        }

        // A bare new component, without wiring or life cycle (used by Instantiate).
        internal Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            EngineLoop.components.Add(c);
            return c;
        }

        internal static bool CanAdd(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Transform)
                && type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour);
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        internal Component GetComponent(Type type)
        {
            Component c = FindComponent(type);
            if (c == null && placeholder && CanAdd(type))
            {
                c = AddComponent(type, 0);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T t)
                {
                    result.Add(t);
                }
            }
            return result.ToArray();
        }

        // Depth first, this object first, on active objects only.
        public T GetComponentInChildren<T>()
        {
            Component c = FindInChildren(typeof(T));
            if (c == null && placeholder && CanAdd(typeof(T)))
            {
                c = AddComponent(typeof(T), 0);
            }
            return (T)(object)c;
        }

        private Component FindInChildren(Type type)
        {
            if (!activeInHierarchy)
            {
                return null;
            }
            Component c = FindComponent(type);
            if (c != null)
            {
                return c;
            }
            foreach (Transform child in _transform.children.ToArray())
            {
                c = child.go.FindInChildren(type);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            CollectInChildren(result, includeInactive);
            return result.ToArray();
        }

        private void CollectInChildren<T>(List<T> result, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            result.AddRange(GetComponents<T>());
            foreach (Transform child in _transform.children.ToArray())
            {
                child.go.CollectInChildren(result, includeInactive);
            }
        }

        // Calls the method of that name on each of the object's scripts that has it, private ones included,
        // with the value when it takes one; a message that no script receives is logged as an error.
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed && LifeCycle.Send(c, methodName, value))
                {
                    received = true;
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        // An active object by name, or by a path "root/child/...".
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in EngineLoop.gameObjects.ToArray())
            {
                if (go.destroyed || go.name != parts[0] || (parts.Length > 1 && go._transform.parentTransform != null))
                {
                    continue;
                }
                Transform t = go._transform;
                for (int i = 1; i < parts.Length && t != null; i++)
                {
                    t = t.FindDirect(parts[i]);
                }
                if (t != null && t.go.activeInHierarchy)
                {
                    return t.go;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // Unity throws for a tag that is not defined in the project; this stub just returns
            // the matching objects, possibly none.
            return EngineLoop.gameObjects.FindAll(go => !go.destroyed && go.tag == tag && go.activeInHierarchy).ToArray();
        }
    }
}
