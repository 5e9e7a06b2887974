// Stand-in for Unity's engine: Transform, a game object's place in the hierarchy and in space
// (local position, rotation and scale under its parent), enumerable over its direct children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Vector3 pos, scale = Vector3.one;
        Quaternion rot = Quaternion.identity;
        Transform par;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => pos; set => pos = value; }
        public Quaternion localRotation { get => rot; set => rot = value; }
        public Vector3 localScale { get => scale; set => scale = value; }
        public Vector3 localEulerAngles { get => rot.eulerAngles; set => rot = Quaternion.Euler(value); }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 position
        {
            get => par is null ? pos : par.localToWorldMatrix.MultiplyPoint3x4(pos);
            set => pos = par is null ? value : par.worldToLocalMatrix.MultiplyPoint3x4(value);
        }

        public Quaternion rotation
        {
            get => par is null ? rot : par.rotation * rot;
            set => rot = par is null ? value : Quaternion.Inverse(par.rotation) * value;
        }

        // The product of the scales up the hierarchy (exact unless a parent is both turned and scaled unevenly).
        internal Vector3 lossyScale => par is null ? scale : Vector3.Scale(par.lossyScale, scale);

        public Matrix4x4 localToWorldMatrix =>
            par is null ? Matrix4x4.TRS(pos, rot, scale) : par.localToWorldMatrix * Matrix4x4.TRS(pos, rot, scale);

        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        // Setting the parent keeps the world position, rotation and (as far as it can) scale.
        public Transform parent
        {
            get => par;
            set
            {
                if (ReferenceEquals(value, par)) return;
                Vector3 p = position, s = lossyScale;
                Quaternion r = rotation;
                par?.children.Remove(this);
                par = value;
                par?.children.Add(this);
                position = p;
                rotation = r;
                Vector3 ps = par is null ? Vector3.one : par.lossyScale;
                scale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
            }
        }

        static float Div(float a, float b) => b == 0 ? a : a / b;

        // Instantiate's copy: the same local pose, under the given parent.
        internal void CopyFrom(Transform t, Transform parent)
        {
            pos = t.pos; rot = t.rot; scale = t.scale;
            par = parent;
            parent?.children.Add(this);
        }

        internal void Detach()
        {
            par?.children.Remove(this);
            par = null;
        }

        public void Translate(float x, float y, float z) => Translate(x, y, z, this);

        // Moves along the axes of relativeTo, or of the world when it is null.
        public void Translate(float x, float y, float z, Transform relativeTo) =>
            position += relativeTo is null ? new Vector3(x, y, z) : relativeTo.rotation * new Vector3(x, y, z);

        // Turns about the axis in local space.
        public void Rotate(Vector3 axis, float angle) => rot = rot * Quaternion.AngleAxis(angle, axis);

        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, Vector3.up);
        }

        // Walks a snapshot of the direct children, so the loop may re-parent them.
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }
}
