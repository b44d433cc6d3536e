// Stand-in for the Unity engine (not Unity; written from src/'s calls): Transform and RectTransform, the hierarchy and its spaces.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Place in the hierarchy and local position, rotation and scale; world values follow the parents.
    /// </summary>
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        Vector3 local;
        Quaternion localRot = Quaternion.identity;
        Vector3 localEuler;

        internal Transform()
        {
        }

        #region Local values

        public virtual Vector3 localPosition
        {
            get { return local; }
            set { local = value; }
        }

        public Quaternion localRotation
        {
            get { return localRot; }
            set
            {
                localRot = value;
                localEuler = value.eulerAngles;
            }
        }

        /// <summary>
        /// Kept as set (each angle brought into [0, 360)), so a y of 180 reads back 180.
        /// </summary>
        public Vector3 localEulerAngles
        {
            get { return localEuler; }
            set
            {
                localEuler = new Vector3(Mathf.Angle360(value.x), Mathf.Angle360(value.y), Mathf.Angle360(value.z));
                localRot = Quaternion.Euler(localEuler);
            }
        }

        public Vector3 localScale { get; set; } = Vector3.one;

        #endregion

        #region World values

        public Vector3 position
        {
            get { return parentTransform is null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform is null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform is null ? localRot : parentTransform.rotation * localRot; }
            set { localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set
            {
                if (parentTransform is null)
                    localEulerAngles = value;
                else
                    rotation = Quaternion.Euler(value);
            }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform is null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPosition + localRot * Vector3.Scale(localScale, point);
            return parentTransform is null ? p : parentTransform.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            if (!(parentTransform is null))
                point = parentTransform.InverseTransformPoint(point);
            return Divide(Quaternion.Inverse(localRot) * (point - localPosition), localScale);
        }

        /// <summary>
        /// Divides each part, leaving it as it is where the divisor is 0.
        /// </summary>
        static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? a.x : a.x / b.x, b.y == 0 ? a.y : a.y / b.y, b.z == 0 ? a.z : a.z / b.z);
        }

        #endregion

        #region Hierarchy

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// The direct child of that name, or null.
        /// </summary>
        public Transform FindChild(string name)
        {
            foreach (Transform child in children)
                if (child.name == name)
                    return child;
            return null;
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        /// <summary>
        /// By default the world position, rotation and scale stay; with false the local values stay.
        /// The object becomes the new parent's last child.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            Attach(parent ? parent : null);
            if (worldPositionStays)
            {
                rotation = rot;
                localScale = parentTransform is null ? scale : Divide(scale, parentTransform.lossyScale);
                position = pos;
            }
        }

        public void SetAsLastSibling()
        {
            if (!(parentTransform is null))
            {
                parentTransform.children.RemoveAt(GetSiblingIndex());
                parentTransform.children.Add(this);
            }
        }

        public void SetAsFirstSibling()
        {
            if (!(parentTransform is null))
            {
                parentTransform.children.RemoveAt(GetSiblingIndex());
                parentTransform.children.Insert(0, this);
            }
        }

        public int GetSiblingIndex()
        {
            return parentTransform is null ? 0 : parentTransform.ChildIndex(this);
        }

        internal int ChildIndex(Transform child)
        {
            return children.FindIndex(c => ReferenceEquals(c, child));
        }

        /// <summary>
        /// Moves under the parent (or to the root for null) keeping the local values; under the same
        /// parent it keeps its sibling place.
        /// </summary>
        internal void Attach(Transform parent)
        {
            if (ReferenceEquals(parent, parentTransform))
                return;
            if (!(parentTransform is null))
                parentTransform.children.RemoveAt(GetSiblingIndex());
            parentTransform = parent;
            if (!(parent is null))
                parent.children.Add(this);
        }

        internal bool IsUnder(Transform ancestor)
        {
            for (Transform t = this; !(t is null); t = t.parentTransform)
                if (ReferenceEquals(t, ancestor))
                    return true;
            return false;
        }

        #endregion

        /// <summary>
        /// Instantiate's copy of the local values.
        /// </summary>
        internal virtual void CopyFrom(Transform source)
        {
            local = source.local;
            localRot = source.localRot;
            localEuler = source.localEuler;
            localScale = source.localScale;
        }
    }

    /// <summary>
    /// A UI rectangle: anchors in the parent's rect, pivot, anchoredPosition (of the pivot from the
    /// anchors' reference point) and sizeDelta are kept; rect, offsets and localPosition follow.
    /// A parent that is no RectTransform counts as an empty rect at its origin.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        float z;

        internal RectTransform()
        {
        }

        Rect ParentRect
        {
            get
            {
                RectTransform p = parentTransform as RectTransform;
                return p is null ? new Rect() : p.rect;
            }
        }

        /// <summary>
        /// The point between the anchors, taken at the pivot, in the parent's space.
        /// </summary>
        Vector2 AnchorReference
        {
            get
            {
                Rect r = ParentRect;
                return r.min + Vector2.Scale(r.size, anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot));
            }
        }

        public override Vector3 localPosition
        {
            get
            {
                Vector2 p = AnchorReference + anchoredPosition;
                return new Vector3(p.x, p.y, z);
            }
            set
            {
                anchoredPosition = (Vector2)value - AnchorReference;
                z = value.z;
            }
        }

        /// <summary>
        /// In its own space, around the pivot.
        /// </summary>
        public Rect rect
        {
            get
            {
                Vector2 size = Vector2.Scale(ParentRect.size, anchorMax - anchorMin) + sizeDelta;
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        /// <summary>
        /// The lower left corner from the lower left anchor.
        /// </summary>
        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set
            {
                Vector2 d = value - offsetMin;
                sizeDelta -= d;
                anchoredPosition += Vector2.Scale(d, Vector2.one - pivot);
            }
        }

        /// <summary>
        /// The upper right corner from the upper right anchor.
        /// </summary>
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set
            {
                Vector2 d = value - offsetMax;
                sizeDelta += d;
                anchoredPosition += Vector2.Scale(d, pivot);
            }
        }

        internal override void CopyFrom(Transform source)
        {
            base.CopyFrom(source);
            RectTransform r = (RectTransform)source;
            anchorMin = r.anchorMin;
            anchorMax = r.anchorMax;
            anchoredPosition = r.anchoredPosition;
            sizeDelta = r.sizeDelta;
            pivot = r.pivot;
            z = r.z;
        }
    }
}
