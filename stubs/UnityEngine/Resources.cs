// Stand-in for the Unity engine's Resources (UnityEngine): there is no art here, so Load gives a blank
// placeholder of the asked type (a GameObject that answers GetComponent as a prefab would).
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (systemTypeInstance.IsAssignableFrom(typeof(GameObject)))
            {
                return GameObject.MakePlaceholder(name);
            }
            if (typeof(Component).IsAssignableFrom(systemTypeInstance))
            {
                return GameObject.MakePlaceholder(name).GetComponent(systemTypeInstance);
            }
            Object obj = systemTypeInstance.GetConstructor(Type.EmptyTypes) != null
                ? (Object)Activator.CreateInstance(systemTypeInstance)
                : (Object)RuntimeHelpers.GetUninitializedObject(systemTypeInstance);
            obj.name = name;
            return obj;
        }
    }
}
