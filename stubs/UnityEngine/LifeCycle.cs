// Part of the Unity engine stand-in (UnityEngine): sends the engine's messages (Awake, OnEnable,
// OnDisable, Start, Update, LateUpdate, OnDestroy), found by name on the component's class, private
// ones included, and destroys objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class LifeCycle
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string, Type), MethodInfo> Methods = new Dictionary<(Type, string, Type), MethodInfo>();

        // The method of that name on the class or a base class, taking nothing or, when a parameter type
        // is given, one value of that type.
        internal static MethodInfo FindMethod(Type type, string name, Type parameter = null)
        {
            if (Methods.TryGetValue((type, name, parameter), out MethodInfo found))
            {
                return found;
            }
            Type[] parameters = parameter == null ? Type.EmptyTypes : new[] { parameter };
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                found = t.GetMethod(name, Flags, null, parameters, null);
                if (found != null)
                {
                    break;
                }
            }
            Methods[(type, name, parameter)] = found;
            return found;
        }

        internal static bool Has(Component c, string message)
        {
            return FindMethod(c.GetType(), message) != null;
        }

        // Calls the message if the component's class has it.
        internal static object Send(Component c, string message)
        {
            MethodInfo m = FindMethod(c.GetType(), message);
            return m == null ? null : Invoke(c, m, null);
        }

        // Calls the method of that name taking the value, or else taking nothing; false when the class has
        // neither.
        internal static bool Send(Component c, string message, object value)
        {
            MethodInfo m = FindMethod(c.GetType(), message, value == null ? typeof(object) : value.GetType());
            object[] args = { value };
            if (m == null)
            {
                m = FindMethod(c.GetType(), message);
                args = null;
            }
            if (m == null)
            {
                return false;
            }
            Invoke(c, m, args);
            return true;
        }

        // An exception thrown by the method is logged, as the engine does.
        internal static object Invoke(Component c, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static void SendStart(MonoBehaviour mb)
        {
            mb.started = true;
            if (Send(mb, "Start") is IEnumerator routine)
            {
                mb.StartCoroutine(routine);
            }
        }

        // Brings the object and its children to their state: Awake once they are active, OnEnable or
        // OnDisable as they become active and enabled or not, their coroutines stopped when inactive.
        internal static void Refresh(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                Refresh(c);
            }
            if (!go.activeInHierarchy)
            {
                EngineLoop.StopCoroutines(c => ReferenceEquals(c.owner.go, go));
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Refresh(child.go);
            }
        }

        internal static void Refresh(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (!c.awoken && c.go.activeInHierarchy)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            bool enable = !c.destroyed && c.go.activeInHierarchy && (!(c is Behaviour b) || b.enabledFlag);
            if (enable != c.enabledState)
            {
                c.enabledState = enable;
                Send(c, enable ? "OnEnable" : "OnDisable");
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyObject(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyObject(GameObject go)
        {
            if (go.destroyed || go.destroying)
            {
                return;
            }
            go.destroying = true;
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyObject(child.go);
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c.enabledState)
                {
                    c.enabledState = false;
                    Send(c, "OnDisable");
                }
            }
            foreach (Component c in go.components.ToArray())
            {
                Forget(c);
            }
            go.transform.Attach(null);
            go.destroyed = true;
            EngineLoop.gameObjects.Remove(go);
        }

        private static void DestroyComponent(Component c)
        {
            if (c.enabledState)
            {
                c.enabledState = false;
                Send(c, "OnDisable");
            }
            Forget(c);
            c.go.components.Remove(c);
        }

        // OnDestroy (for components that were awake), then off the loop's lists.
        private static void Forget(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (c.awoken)
            {
                Send(c, "OnDestroy");
            }
            c.destroyed = true;
            EngineLoop.components.Remove(c);
            if (c is MonoBehaviour mb)
            {
                EngineLoop.StopCoroutines(co => ReferenceEquals(co.owner, mb));
                EngineLoop.CancelInvokes(mb, null);
            }
        }
    }
}
