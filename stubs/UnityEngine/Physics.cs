// Stand-in for Unity's engine: rays, box colliders, ray casts and the perspective camera.
namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        /// <summary>
        /// Always the collider's transform in this stub, whereas Unity gives the transform of the
        /// rigidbody attached to the hit collider when there is one.
        /// </summary>
        public Transform transform => collider != null ? collider.transform : null;
    }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;

        // The entry distance and the entry face's world normal, by slabs in the box's own space
        // (the ray's parameter is the same there as in the world).
        internal bool Cast(Ray ray, out float t, out Vector3 normal)
        {
            Matrix4x4 m = transform.worldToLocalMatrix;
            Vector3 o = m.MultiplyPoint3x4(ray.origin), d = m.MultiplyVector(ray.direction);
            float near = float.NegativeInfinity, far = float.PositiveInfinity, sign = 0;
            int axis = -1;
            normal = default; t = 0;
            for (int i = 0; i < 3; i++)
            {
                float h = System.Math.Abs(size[i]) / 2, lo = center[i] - h, hi = center[i] + h;
                if (System.Math.Abs(d[i]) < 1e-12f) { if (o[i] < lo || o[i] > hi) return false; continue; }
                float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i], n = -1;
                if (t1 > t2) { (t1, t2) = (t2, t1); n = 1; }
                if (t1 > near) { near = t1; axis = i; sign = n; }
                if (t2 < far) far = t2;
            }
            if (axis < 0 || near > far || near < 0) return false;
            t = near;
            normal = new Vector3(m[axis, 0], m[axis, 1], m[axis, 2]).normalized * sign;
            return true;
        }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = float.PositiveInfinity) =>
            Raycast(new Ray(origin, direction), out hit, maxDistance);

        // The nearest box of a live scene object, skipping layer 2 ("Ignore Raycast").
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity)
        {
            hit = default;
            float best = maxDistance;
            foreach (GameObject go in Engine.SceneObjects)
            {
                if (go.layer == 2) continue;
                // Only a BoxCollider is tested here, while Unity's Raycast also hits spheres,
                // capsules, meshes and the other collider kinds.
                BoxCollider c = go.GetComponent<BoxCollider>();
                if (c != null && c.Cast(ray, out float t, out Vector3 n) && t < best)
                {
                    best = t;
                    hit = new RaycastHit { point = ray.origin + ray.direction * t, normal = n, distance = t, collider = c };
                }
            }
            return hit.collider != null;
        }
    }

    // Perspective: the view looks along the transform's z; fieldOfView is the vertical angle.
    public class Camera : Behaviour
    {
        public float fieldOfView = 60, nearClipPlane = 0.3f;

        public static Camera main
        {
            get
            {
                // Any enabled camera counts here, the first in scene order, whereas Unity's
                // Camera.main takes only an enabled camera tagged MainCamera.
                foreach (GameObject go in Engine.SceneObjects)
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        public int pixelWidth => Screen.width;

        float Focal => Screen.height / 2f / (float)System.Math.Tan(fieldOfView * System.Math.PI / 360);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float f = Focal / v.z;
            return new Vector3(Screen.width / 2f + v.x * f, Screen.height / 2f + v.y * f, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            float f = s.z / Focal;
            Vector3 v = new Vector3((s.x - Screen.width / 2f) * f, (s.y - Screen.height / 2f) * f, s.z);
            return transform.position + transform.rotation * v;
        }

        public Ray ScreenPointToRay(Vector3 s)
        {
            Vector3 o = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
            return new Ray(o, o - transform.position);
        }
    }
}
