// Stand-in for the Unity engine's SerializeField attribute (UnityEngine): marks a non-public field that
// the scene or prefab fills in.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeFieldAttribute : Attribute
    {
    }
}
