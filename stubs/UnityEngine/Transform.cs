// Stand-in for the Unity engine's Transform (UnityEngine): parent and children, local and world
// position and scale (world = parent's position + local position scaled by the parent's scale;
// rotation is kept as Euler angles and does not turn positions).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionValue;
        internal Vector3 localScaleValue = new Vector3(1f, 1f, 1f);
        internal Vector3 localEulerValue;

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        public Vector3 localScale
        {
            get { return localScaleValue; }
            set { localScaleValue = value; }
        }

        // Normalized to [0, 360) as the engine reads them back.
        public Vector3 localEulerAngles
        {
            get { return localEulerValue; }
            set { localEulerValue = new Vector3(Angle(value.x), Angle(value.y), Angle(value.z)); }
        }

        public Vector3 position
        {
            get
            {
                if (parentTransform == null)
                {
                    return localPositionValue;
                }
                Vector3 p = parentTransform.position;
                Vector3 s = parentTransform.WorldScale();
                Vector3 l = localPositionValue;
                return new Vector3(p.x + l.x * s.x, p.y + l.y * s.y, p.z + l.z * s.z);
            }
            set
            {
                if (parentTransform == null)
                {
                    localPositionValue = value;
                    return;
                }
                Vector3 p = parentTransform.position;
                Vector3 s = parentTransform.WorldScale();
                localPositionValue = new Vector3(Div(value.x - p.x, s.x), Div(value.y - p.y, s.y), Div(value.z - p.z, s.z));
            }
        }

        internal Vector3 WorldScale()
        {
            Vector3 s = localScaleValue;
            for (Transform t = parentTransform; t != null; t = t.parentTransform)
            {
                s = new Vector3(s.x * t.localScaleValue.x, s.y * t.localScaleValue.y, s.z * t.localScaleValue.z);
            }
            return s;
        }

        private Vector3 WorldEuler()
        {
            Vector3 e = localEulerValue;
            for (Transform t = parentTransform; t != null; t = t.parentTransform)
            {
                e = new Vector3(e.x + t.localEulerValue.x, e.y + t.localEulerValue.y, e.z + t.localEulerValue.z);
            }
            return e;
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        private static float Angle(float a)
        {
            a %= 360f;
            return a < 0f ? a + 360f : a;
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        // worldPositionStays keeps the world position, scale and angles; otherwise the local values stay.
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, parentTransform))
            {
                return;
            }
            for (Transform t = parent; t != null; t = t.parentTransform)
            {
                if (ReferenceEquals(t, this))
                {
                    return;
                }
            }
            Vector3 worldPosition = position;
            Vector3 worldScale = WorldScale();
            Vector3 worldEuler = WorldEuler();
            Attach(parent);
            if (worldPositionStays)
            {
                position = worldPosition;
                Vector3 ps = parent == null ? new Vector3(1f, 1f, 1f) : parent.WorldScale();
                localScaleValue = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
                Vector3 pe = parent == null ? new Vector3(0f, 0f, 0f) : parent.WorldEuler();
                localEulerAngles = new Vector3(worldEuler.x - pe.x, worldEuler.y - pe.y, worldEuler.z - pe.z);
            }
            LifeCycle.Refresh(go);
        }

        // Moves this transform under the parent, changing nothing else.
        internal void Attach(Transform parent)
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            // Unlike Unity, which throws for an index past the last child, a placeholder object
            // here first makes children named "Child 0", "Child 1" and so on up to that index.
            if (go.placeholder)
            {
                while (children.Count <= index)
                {
                    MakeChild("Child " + children.Count);
                }
            }
            if (index < 0 || index >= children.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(index), "Transform child out of bounds");
            }
            return children[index];
        }

        // A child by name, or by a path "child/grandchild/...".
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = t.FindDirect(part);
                // Unity's Find gives null for a missing name, but under a placeholder object this
                // stub makes a child with that name, so a path through placeholders never gives
                // null.
                if (next == null && t.go.placeholder)
                {
                    next = t.MakeChild(part);
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        internal Transform FindDirect(string name)
        {
            foreach (Transform child in children)
            {
                if (child.go.name == name)
                {
                    return child;
                }
            }
            return null;
        }

        private Transform MakeChild(string name)
        {
            Transform child = GameObject.MakePlaceholder(name).transform;
            child.Attach(this);
            return child;
        }

        public IEnumerator GetEnumerator()
        {
            // This loops over a copy taken at this point, so children added or removed during the
            // loop do not change it, whereas Unity's enumerator reads children by index as it
            // goes.
            return children.ToArray().GetEnumerator();
        }
    }
}
