// Part of the Unity engine stand-in (UnityEngine): hands a new component what the scene or its prefab
// would have wired. Each empty serialized field gets: a blank GameObject (or its Transform); for one
// of the game's own component types the one already in the scene, else a new one on a blank inactive object;
// for an engine or tk2d component a blank object holding one; an empty array or list.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Wiring
    {
        // Components made to fill fields are wired themselves down to this depth, no further.
        internal const int MaxDepth = 3;

        internal static void Fill(Component c, int depth)
        {
            foreach (FieldInfo f in Cloner.SerializedFields(c.GetType()))
            {
                if (f.DeclaringType.Assembly == typeof(Object).Assembly || f.GetValue(c) != null)
                {
                    continue;
                }
                object value = Make(f.FieldType, f.Name, depth);
                if (value != null)
                {
                    f.SetValue(c, value);
                }
            }
        }

        private static object Make(Type type, string name, int depth)
        {
            if (type == typeof(GameObject))
            {
                return GameObject.MakePlaceholder(name);
            }
            if (type == typeof(Transform))
            {
                return GameObject.MakePlaceholder(name).transform;
            }
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(type);
            }
            if (!GameObject.CanAdd(type))
            {
                return null;
            }
            if (IsGameType(type))
            {
                foreach (Component existing in EngineLoop.components)
                {
                    if (!existing.destroyed && type.IsInstanceOfType(existing))
                    {
                        return existing;
                    }
                }
            }
            GameObject holder = GameObject.MakePlaceholder(name);
            if (IsGameType(type))
            {
                // The scene keeps its screens and other parts of the game hidden until they are shown.
                holder.SetActive(false);
            }
            return holder.AddComponent(type, depth + 1);
        }

        // The game's own classes, as against the engine's and the 2D Toolkit's.
        private static bool IsGameType(Type type)
        {
            return type.Assembly != typeof(Object).Assembly && !type.Name.StartsWith("tk2d", StringComparison.Ordinal);
        }
    }
}
