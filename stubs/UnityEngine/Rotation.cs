// Stand-in for Unity's engine: Quaternion and Matrix4x4 (left-handed; Euler turns about Z, then X, then Y).
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z), t = 2 * Vector3.Cross(u, v);
            return v + q.w * t + Vector3.Cross(u, t);
        }

        public static Quaternion Inverse(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            double h = angle * Math.PI / 360, s = Math.Sin(h);
            Vector3 n = axis.normalized;
            return new Quaternion((float)(n.x * s), (float)(n.y * s), (float)(n.z * s), (float)Math.Cos(h));
        }

        public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

        public static Quaternion Euler(float x, float y, float z)
        {
            double k = Math.PI / 360, sx = Math.Sin(x * k), cx = Math.Cos(x * k), sy = Math.Sin(y * k), cy = Math.Cos(y * k),
                sz = Math.Sin(z * k), cz = Math.Cos(z * k);
            return new Quaternion((float)(cy * sx * cz + sy * cx * sz), (float)(sy * cx * cz - cy * sx * sz),
                (float)(cy * cx * sz - sy * sx * cz), (float)(cy * cx * cz + sy * sx * sz));
        }

        // Up that lies along forward falls back to the right axis, so looking straight up turns -90 about X.
        public static Quaternion LookRotation(Vector3 forward, Vector3 up)
        {
            Vector3 f = forward.normalized;
            if (f.sqrMagnitude == 0) return identity;
            Vector3 r = Vector3.Cross(up, f);
            if (r.sqrMagnitude < 1e-10f) r = Vector3.right;
            Vector3 u = Vector3.Cross(f, r).normalized;
            r = Vector3.Cross(u, f);
            double m00 = r.x, m11 = u.y, m22 = f.z, t = m00 + m11 + m22, s;
            if (t > 0) { s = Math.Sqrt(t + 1) * 2; return Q((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4); }
            if (m00 > m11 && m00 > m22) { s = Math.Sqrt(1 + m00 - m11 - m22) * 2; return Q(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s); }
            if (m11 > m22) { s = Math.Sqrt(1 + m11 - m00 - m22) * 2; return Q((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s); }
            s = Math.Sqrt(1 + m22 - m00 - m11) * 2;
            return Q((f.x + r.z) / s, (f.y + u.z) / s, s / 4, (r.y - u.x) / s);
        }

        static Quaternion Q(double x, double y, double z, double w) => new Quaternion((float)x, (float)y, (float)z, (float)w);

        // Degrees in [0, 360); x from the arcsine; in gimbal lock z is 0 and y takes the whole turn.
        public Vector3 eulerAngles
        {
            get
            {
                double X = x, Y = y, Z = z, W = w, s = 2 / (X * X + Y * Y + Z * Z + W * W), sx = -s * (Y * Z - W * X), a, b, c;
                if (Math.Abs(sx) > 1 - 1e-6)
                {
                    a = Math.Sign(sx) * Math.PI / 2; c = 0;
                    b = Math.Atan2(-s * (X * Z - W * Y), 1 - s * (Y * Y + Z * Z));
                }
                else
                {
                    a = Math.Asin(sx);
                    b = Math.Atan2(s * (X * Z + W * Y), 1 - s * (X * X + Y * Y));
                    c = Math.Atan2(s * (X * Y + W * Z), 1 - s * (X * X + Z * Z));
                }
                return new Vector3(Deg(a), Deg(b), Deg(c));
            }
        }

        static float Deg(double r)
        {
            float d = (float)(r * 180 / Math.PI);
            if (d <= 0) d += 360;
            return d >= 360 ? 0 : d;
        }
    }

    public struct Matrix4x4
    {
        [InlineArray(16)] struct Cells { float e; }
        Cells m; // column-major: m[r + 4 * c]

        public float this[int r, int c] { get => m[r + 4 * c]; set => m[r + 4 * c] = value; }

        public static Matrix4x4 identity { get { var i = new Matrix4x4(); i[0, 0] = i[1, 1] = i[2, 2] = i[3, 3] = 1; return i; } }

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            var t = identity;
            Vector3[] cols = { q * new Vector3(s.x, 0, 0), q * new Vector3(0, s.y, 0), q * new Vector3(0, 0, s.z), pos };
            for (int c = 0; c < 4; c++) { t[0, c] = cols[c].x; t[1, c] = cols[c].y; t[2, c] = cols[c].z; }
            return t;
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            var p = new Matrix4x4();
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                    p[r, c] = a[r, 0] * b[0, c] + a[r, 1] * b[1, c] + a[r, 2] * b[2, c] + a[r, 3] * b[3, c];
            return p;
        }

        public Vector3 MultiplyVector(Vector3 v) => new Vector3(
            this[0, 0] * v.x + this[0, 1] * v.y + this[0, 2] * v.z,
            this[1, 0] * v.x + this[1, 1] * v.y + this[1, 2] * v.z,
            this[2, 0] * v.x + this[2, 1] * v.y + this[2, 2] * v.z);

        public Vector3 MultiplyPoint3x4(Vector3 p) => MultiplyVector(p) + new Vector3(this[0, 3], this[1, 3], this[2, 3]);

        public Vector3 MultiplyPoint(Vector3 p)
        {
            float w = this[3, 0] * p.x + this[3, 1] * p.y + this[3, 2] * p.z + this[3, 3];
            return MultiplyPoint3x4(p) / w;
        }

        // Gauss-Jordan elimination with partial pivoting, in doubles.
        public Matrix4x4 inverse
        {
            get
            {
                var a = new double[4, 8];
                for (int r = 0; r < 4; r++) { for (int c = 0; c < 4; c++) a[r, c] = this[r, c]; a[r, r + 4] = 1; }
                for (int c = 0; c < 4; c++)
                {
                    int p = c;
                    for (int r = c + 1; r < 4; r++) if (Math.Abs(a[r, c]) > Math.Abs(a[p, c])) p = r;
                    if (a[p, c] == 0) return new Matrix4x4();
                    for (int k = 0; k < 8; k++) (a[c, k], a[p, k]) = (a[p, k], a[c, k]);
                    double d = a[c, c];
                    for (int k = 0; k < 8; k++) a[c, k] /= d;
                    for (int r = 0; r < 4; r++)
                    {
                        if (r == c || a[r, c] == 0) continue;
                        double f = a[r, c];
                        for (int k = 0; k < 8; k++) a[r, k] -= f * a[c, k];
                    }
                }
                var inv = new Matrix4x4();
                for (int r = 0; r < 4; r++) for (int c = 0; c < 4; c++) inv[r, c] = (float)a[r, c + 4];
                return inv;
            }
        }
    }
}
