// Part of the Unity engine stand-in (UnityEngine): Instantiate's copying. A GameObject is copied with
// its children and components; the fields that the engine serializes are copied (lists and arrays as
// new ones), and references to objects inside the copied tree point to their copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, FieldInfo[]> Serialized = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, FieldInfo[]> Copied = new Dictionary<Type, FieldInfo[]>();
        private static readonly MethodInfo MemberwiseCloneMethod =
            typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Clone(Object original)
        {
            if (!Object.IsAlive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is GameObject go)
            {
                return CloneTree(go, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance));
            }
            if (original is Component c)
            {
                var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
                CloneTree(c.gameObject, map);
                return map[c];
            }
            // Any other object is a shallow copy that keeps its name, whereas Unity copies that
            // object's serialized fields afresh and adds (Clone) to its name.
            var copy = (Object)MemberwiseCloneMethod.Invoke(original, null);
            copy.NewId();
            return copy;
        }

        private static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            var pairs = new List<(Component from, Component to)>();
            GameObject root = CopyObjects(original, map, pairs);
            root.name = original.name + "(Clone)";
            // Only the root's position is converted to world space, while its rotation and scale
            // keep the original's local values; Unity gives an unparented clone the original's
            // world rotation.
            root.transform.localPositionValue = original.transform.position;
            root.transform.localScaleValue = original.transform.localScaleValue;
            foreach (var (from, to) in pairs)
            {
                foreach (FieldInfo f in CopiedFields(from.GetType()))
                {
                    f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
                }
            }
            LifeCycle.Refresh(root);
            return root;
        }

        private static GameObject CopyObjects(GameObject original, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(original.name);
            go.placeholder = original.placeholder;
            go.activeSelfFlag = original.activeSelfFlag;
            go.tag = original.tag;
            go.layer = original.layer;
            go.transform.localPositionValue = original.transform.localPositionValue;
            go.transform.localScaleValue = original.transform.localScaleValue;
            go.transform.localEulerValue = original.transform.localEulerValue;
            map[original] = go;
            map[original.transform] = go.transform;
            foreach (Component c in original.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component copy = go.Attach(c.GetType());
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).enabledFlag = b.enabledFlag;
                }
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in original.transform.children)
            {
                CopyObjects(child.go, map, pairs).transform.Attach(go.transform);
            }
            return go;
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsValueType)
            {
                // A struct is returned as it stands, so any list or class instance inside it stays
                // shared with the original; Unity copies a serializable struct's serialized fields
                // as it does a class's.
                return value;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object copy) ? copy : o;
            }
            Type type = value.GetType();
            if (value is Array array)
            {
                Array result = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    result.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                }
                return result;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var result = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    result.Add(CopyValue(item, map, depth));
                }
                return result;
            }
            if (depth < 7 && IsSerializable(type))
            {
                object result = MemberwiseCloneMethod.Invoke(value, null);
                foreach (FieldInfo f in SerializedFields(type))
                {
                    f.SetValue(result, CopyValue(f.GetValue(value), map, depth + 1));
                }
                return result;
            }
            return value;
        }

        // The fields that the engine keeps for a class: public or [SerializeField], not static,
        // readonly or [NonSerialized], of a type that it can keep; base classes included, the engine's
        // Component/Behaviour/MonoBehaviour excluded.
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (!Serialized.TryGetValue(type, out FieldInfo[] fields))
            {
                fields = Fields(type, f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
                    && (f.IsPublic || f.IsDefined(typeof(SerializeFieldAttribute), false)));
                Serialized[type] = fields;
            }
            return fields;
        }

        // For the engine's and the 2D Toolkit's stand-ins all their state is copied, as their real
        // classes serialize it; for the game's classes, what the engine serializes.
        private static FieldInfo[] CopiedFields(Type type)
        {
            if (!Copied.TryGetValue(type, out FieldInfo[] fields))
            {
                bool standIn = type.Assembly == typeof(Object).Assembly || type.Name.StartsWith("tk2d", StringComparison.Ordinal);
                fields = standIn ? Fields(type, f => true) : SerializedFields(type);
                Copied[type] = fields;
            }
            return fields;
        }

        private static FieldInfo[] Fields(Type type, Func<FieldInfo, bool> keep)
        {
            var fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (!f.IsLiteral && keep(f) && CanKeep(f.FieldType))
                    {
                        fields.Add(f);
                    }
                }
            }
            return fields.ToArray();
        }

        private static bool CanKeep(Type type)
        {
            if (type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && CanKeep(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return CanKeep(type.GetGenericArguments()[0]);
            }
            return IsSerializable(type);
        }

        private static bool IsSerializable(Type type)
        {
            return type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type)
                && !type.IsGenericType;
        }
    }
}
