// Stand-in for the Unity engine's HideInInspector attribute (UnityEngine): hides a field in the editor.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspectorAttribute : Attribute
    {
    }
}
