// Stand-in for Unity's Transform and RectTransform: hierarchy, local and world pose.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        internal void CopyFrom(Transform o)
        {
            localPos = o.localPos; localRot = o.localRot; localScl = o.localScl;
            parentT = o.parentT;
            children.AddRange(o.children);
            if (parentT != null) parentT.children[parentT.children.IndexOf(o)] = this;
            foreach (var c in children) c.parentT = this;
        }

        public Transform parent
        {
            get => parentT;
            set => SetParent(value, true);
        }
        public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT) return;
            Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                localScl = new Vector3(ws.x / NZ(ps.x), ws.y / NZ(ps.y), ws.z / NZ(ps.z));
            }
            if (p != null && p.gameObject.isAsset != gameObject.isAsset) EngineHost.Adopt(gameObject, p.gameObject);
            bool nowActive = gameObject.activeInHierarchy;
            if (wasActive != nowActive) EngineHost.ActiveChanged(gameObject, nowActive);
        }
        static float NZ(float v) => Math.Abs(v) < 1e-8f ? 1 : v;

        public int GetSiblingIndex() => parentT == null ? EngineHost.RootIndex(this) : parentT.children.IndexOf(this);
        public void SetSiblingIndex(int i)
        {
            // A root transform keeps its place here. Unity reorders root objects in the scene.
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Insert(Mathf.Clamp(i, 0, parentT.children.Count), this);
        }

        /// <summary>Finds a child by name or by a "a/b/c" path below this transform (inactive ones too).</summary>
        public Transform Find(string path)
        {
            Transform cur = this;
            foreach (var part in path.Split('/'))
            {
                cur = cur.children.FirstOrDefault(c => !c.gameObject.destroyed && c.name == part);
                if (cur == null) return null;
            }
            return cur;
        }
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentT) if (t == p) return true; return false; }

        internal IEnumerable<T> FindInTree<T>(bool includeInactive)
        {
            if (!includeInactive && !gameObject.activeInHierarchy) yield break;
            foreach (var c in gameObject.GetComponents<T>()) yield return c;
            foreach (var ch in children.ToList())
                foreach (var c in ch.FindInTree<T>(includeInactive)) yield return c;
        }

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value; }
        public Vector3 localScale { get => localScl; set => localScl = value; }

        public Quaternion rotation
        {
            get => parentT == null ? localRot : parentT.rotation * localRot;
            set => localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 lossyScale
        {
            get { var s = parentT == null ? Vector3.one : parentT.lossyScale; return Vector3.Scale(s, localScl); }
        }
        public Vector3 position
        {
            get => parentT == null ? localPos : parentT.TransformPoint(localPos);
            set => localPos = parentT == null ? value : parentT.InverseTransformPoint(value);
        }

        /// <summary>
        /// World scale is applied as the product of the local scales before rotating. This gives no
        /// shear, unlike Unity's matrix, when a rotated parent has non-uniform scale.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(l.x / NZ(s.x), l.y / NZ(s.y), l.z / NZ(s.z));
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Matrix4x4 localToWorldMatrix => Matrix4x4.TRS(position, rotation, lossyScale);

        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d);
        }
        public void Rotate(Vector3 axis, float angle) => localRot = localRot * Quaternion.AngleAxis(angle, axis);
        public void Translate(Vector3 t) => position += TransformDirection(t);
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get => new Vector2(localPos.x, localPos.y);
            set => localPos = new Vector3(value.x, value.y, localPos.z);
        }

        /// <summary>The rectangle in local space: the size delta plus the parent's size times the anchors' spread.</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta;
                if (parentT is RectTransform p)
                {
                    Rect pr = p.rect;
                    size += new Vector2((anchorMax.x - anchorMin.x) * pr.width, (anchorMax.y - anchorMin.y) * pr.height);
                }
                else if (anchorMax != anchorMin)
                    size += new Vector2((anchorMax.x - anchorMin.x) * Screen.width, (anchorMax.y - anchorMin.y) * Screen.height);
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }
    }
}
