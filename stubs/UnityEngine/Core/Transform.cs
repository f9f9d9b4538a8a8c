// Stand-in for UnityEngine.Transform and RectTransform (Unity engine, not rebuilt): the hierarchy and its positions.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Transforms form a tree of parent links and ordered child lists; world position, rotation and
    /// scale are recomputed on each read by walking up the parents, and SetParent, which keeps the
    /// world pose by default, also activates or deactivates the game object when its
    /// active-in-hierarchy state flips.
    /// </summary>
    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component, IEnumerable
    {
        private Transform parent_;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localScale_ = Vector3.one;
        private Quaternion localRotation_ = Quaternion.identity;

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation
        {
            get => localRotation_;
            set => localRotation_ = value;
        }

        public Vector3 localScale
        {
            get => localScale_;
            set => localScale_ = value;
        }

        public Transform parent
        {
            get => parent_;
            set => SetParent(value, true);
        }

        public Transform root => parent_ == null ? this : parent_.root;

        public int childCount => children.Count;

        public Vector3 position
        {
            get => parent_ == null ? localPosition : parent_.TransformPoint(localPosition);
            set => localPosition = parent_ == null ? value : parent_.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent_ == null ? localRotation_ : parent_.rotation * localRotation_;
            set => localRotation_ = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => localRotation_.eulerAngles;
            set => localRotation_ = Quaternion.Euler(value);
        }

        /// <summary>
        /// Scales multiply axis by axis and ignore rotation here, unlike Unity, where a rotated
        /// parent with uneven scale skews lossyScale.
        /// </summary>
        public Vector3 lossyScale => parent_ == null ? localScale_ : Vector3.Scale(parent_.lossyScale, localScale_);

        public Vector3 right => rotation * Vector3.right;

        public Vector3 up => rotation * Vector3.up;

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localRotation_ * Vector3.Scale(localScale_, p) + localPosition;
            return parent_ == null ? v : parent_.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = parent_ == null ? p : parent_.InverseTransformPoint(p);
            v = Quaternion.Inverse(localRotation_) * (v - localPosition);
            return new Vector3(Divide(v.x, localScale_.x), Divide(v.y, localScale_.y), Divide(v.z, localScale_.z));
        }

        private static float Divide(float a, float b) => b == 0f ? 0f : a / b;

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation_ = localRotation_ * q;
            else rotation = q * rotation;
        }

        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool was = gameObject_ != null && gameObject_.activeInHierarchy;
            SetParentRaw(p, worldPositionStays);
            if (gameObject_ == null) return;
            bool now = gameObject_.activeInHierarchy;
            if (!was && now) gameObject_.Activate();
            else if (was && !now) EngineLoop.Deactivate(gameObject_);
        }

        internal void SetParentRaw(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            parent_?.children.Remove(this);
            parent_ = p;
            p?.children.Add(this);
            if (!worldPositionStays) return;
            position = pos;
            rotation = rot;
            Vector3 ps = p == null ? Vector3.one : p.lossyScale;
            localScale_ = new Vector3(Divide(scale.x, ps.x), Divide(scale.y, ps.y), Divide(scale.z, ps.z));
        }

        public void SetPositionAndRotation(Vector3 p, Quaternion r)
        {
            position = p;
            rotation = r;
        }

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// A root always reports index 0 here, and SetSiblingIndex leaves it unchanged, unlike
        /// Unity, which orders root objects within their scene.
        /// </summary>
        public int GetSiblingIndex() => parent_ == null ? 0 : parent_.children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            if (parent_ == null) return;
            parent_.children.Remove(this);
            parent_.children.Insert(Mathf.Clamp(index, 0, parent_.children.Count), this);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (var part in path.Split('/'))
            {
                Transform found = null;
                foreach (var child in current.children)
                {
                    if (child.name == part)
                    {
                        found = child;
                        break;
                    }
                }
                if (found == null) return null;
                current = found;
            }
            return current;
        }

        /// <summary>
        /// This iterates a copy of the child list, unlike Unity, which walks the live children.
        /// </summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>The rect's size, in its parent's units.</summary>
        public Vector2 sizeDelta { get; set; }

        /// <summary>
        /// This is the same as localPosition here, ignoring anchors and pivot, unlike Unity, which
        /// measures from the anchor reference point.
        /// </summary>
        public Vector3 anchoredPosition3D
        {
            get => localPosition;
            set => localPosition = value;
        }

        internal void TakeOver(Transform old)
        {
            localPosition = old.localPosition;
            localRotation = old.localRotation;
            localScale = old.localScale;
            Transform p = old.parent;
            int index = old.GetSiblingIndex();
            foreach (var child in old.children.ToArray()) child.SetParentRaw(this, false);
            if (p == null) return;
            old.SetParentRaw(null, false);
            SetParentRaw(p, false);
            SetSiblingIndex(index);
        }
    }
}
