// Stand-in for the Unity engine's Object (UnityEngine): the base of what the engine holds, with its
// null rule (a destroyed object equals null), Instantiate, Destroy and the scene searches.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId;

        private int _id = ++_nextId;
        private string _name = "";
        internal bool destroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            return _name;
        }

        internal virtual void SetName(string value)
        {
            _name = value;
        }

        public int GetInstanceID()
        {
            return _id;
        }

        internal void NewId()
        {
            _id = ++_nextId;
        }

        public override string ToString()
        {
            return destroyed ? "null" : name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            if (other is Object o)
            {
                return this == o;
            }
            return other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return _id;
        }

        internal static bool IsAlive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aliveA = IsAlive(a);
            bool aliveB = IsAlive(b);
            if (!aliveA || !aliveB)
            {
                return aliveA == aliveB;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return IsAlive(o);
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original);
        }

        // Destroyed at the end of the current frame.
        public static void Destroy(Object obj)
        {
            EngineLoop.QueueDestroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            EngineLoop.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            LifeCycle.DestroyNow(obj);
        }

        // There is one scene and it is never unloaded, so nothing to do.
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        // Objects on active GameObjects only, as the engine does.
        public static Object[] FindObjectsOfType(Type type)
        {
            var result = new List<Object>();
            if (type.IsAssignableFrom(typeof(GameObject)))
            {
                foreach (GameObject go in EngineLoop.gameObjects)
                {
                    if (!go.destroyed && go.activeInHierarchy)
                    {
                        result.Add(go);
                    }
                }
            }
            foreach (Component c in EngineLoop.components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy)
                {
                    result.Add(c);
                }
            }
            return result.ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
        }
    }
}
