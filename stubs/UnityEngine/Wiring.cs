// Part of the Unity engine stand-in (UnityEngine): hands a new component what the scene or its prefab
// would have wired. Each empty serialized field gets: a blank GameObject (or its Transform); for one
// of the game's own component types the one already in the scene, else a new one on a blank inactive object
// (once the scene runs: none where the scene holds that type, else a new part of the owner's object);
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
                object value = Make(f.FieldType, f.Name, depth, c);
                if (value != null)
                {
                    f.SetValue(c, value);
                }
            }
        }

        private static object Make(Type type, string name, int depth, Component owner)
        {
            if (type == typeof(GameObject))
            {
                return Part(name);
            }
            if (type == typeof(Transform))
            {
                return Part(name).transform;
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
                        // Once the scene runs, what is added comes from a prefab or the game's code, and a
                        // prefab can't hold a reference to an object of the scene.
                        return EngineLoop.started ? null : existing;
                    }
                }
            }
            GameObject holder = IsGameType(type) ? GameObject.MakePlaceholder(name) : Part(name);
            if (IsGameType(type))
            {
                if (EngineLoop.started)
                {
                    // A part of the prefab that the component belongs to.
                    holder.transform.SetParent(owner.transform, false);
                }
                else
                {
                    // The scene keeps its screens and other parts of the game hidden until they are shown.
                    holder.SetActive(false);
                }
            }
            return holder.AddComponent(type, depth + 1);
        }

        // A blank part inside a blank group of its own, as a prefab's parts sit in groups that the game
        // shows and hides through transform.parent.
        private static GameObject Part(string name)
        {
            GameObject part = GameObject.MakePlaceholder(name);
            part.transform.SetParent(GameObject.MakePlaceholder(name + " group").transform, false);
            return part;
        }

        // The game's own classes, as against the engine's and the 2D Toolkit's.
        private static bool IsGameType(Type type)
        {
            return type.Assembly != typeof(Object).Assembly && !type.Name.StartsWith("tk2d", StringComparison.Ordinal);
        }
    }
}
