namespace WaveEngine.Common.Math
{
    /// <summary>
    /// The volume that a view-projection matrix maps into clip space (-1..1 in X and Y, 0..1 in
    /// depth), held as six planes facing inwards and its eight corners.
    /// </summary>
    public class BoundingFrustum
    {
        private readonly Plane[] planes = new Plane[6];

        private readonly Vector3[] corners = new Vector3[8];

        /// <summary>
        /// Frustum of a view-projection matrix.
        /// </summary>
        public BoundingFrustum(Matrix value)
        {
            Matrix m = value;
            this.planes[0] = NewPlane(m.M14 + m.M11, m.M24 + m.M21, m.M34 + m.M31, m.M44 + m.M41);
            this.planes[1] = NewPlane(m.M14 - m.M11, m.M24 - m.M21, m.M34 - m.M31, m.M44 - m.M41);
            this.planes[2] = NewPlane(m.M14 + m.M12, m.M24 + m.M22, m.M34 + m.M32, m.M44 + m.M42);
            this.planes[3] = NewPlane(m.M14 - m.M12, m.M24 - m.M22, m.M34 - m.M32, m.M44 - m.M42);
            this.planes[4] = NewPlane(m.M13, m.M23, m.M33, m.M43);
            this.planes[5] = NewPlane(m.M14 - m.M13, m.M24 - m.M23, m.M34 - m.M33, m.M44 - m.M43);

            Matrix inverse;
            Matrix.Invert(ref m, out inverse);
            for (int i = 0; i < 8; i++)
            {
                Vector3 clip = new Vector3(((i & 3) == 1 || (i & 3) == 2) ? 1f : -1f, (i & 3) < 2 ? 1f : -1f, i < 4 ? 0f : 1f);
                float w = (clip.X * inverse.M14) + (clip.Y * inverse.M24) + (clip.Z * inverse.M34) + inverse.M44;
                this.corners[i] = Vector3.Transform(clip, inverse) / w;
            }
        }

        /// <summary>
        /// The eight corners: 0-3 on the near plane (top-left, top-right, bottom-right,
        /// bottom-left), 4-7 the same on the far plane, so corner i is joined to i + 4.
        /// </summary>
        public Vector3[] GetCorners()
        {
            return (Vector3[])this.corners.Clone();
        }

        /// <summary>
        /// Whether the other frustum is outside, partly inside or wholly inside this one.
        /// </summary>
        public ContainmentType Contains(BoundingFrustum frustum)
        {
            if (!Overlap(this.corners, frustum.corners))
            {
                return ContainmentType.Disjoint;
            }

            foreach (Vector3 point in frustum.corners)
            {
                foreach (Plane plane in this.planes)
                {
                    if (plane.DotCoordinate(point) < 0f)
                    {
                        return ContainmentType.Intersects;
                    }
                }
            }

            return ContainmentType.Contains;
        }

        /// <summary>
        /// Whether the sphere is outside, partly inside or wholly inside the frustum.
        /// </summary>
        public void Contains(ref BoundingSphere sphere, out ContainmentType result)
        {
            result = ContainmentType.Contains;
            foreach (Plane plane in this.planes)
            {
                float distance = plane.DotCoordinate(sphere.Center);
                if (distance < -sphere.Radius)
                {
                    result = ContainmentType.Disjoint;
                    return;
                }

                if (distance < sphere.Radius)
                {
                    result = ContainmentType.Intersects;
                }
            }
        }

        /// <summary>
        /// Separating-axis test of two convex volumes (boxes or frustums), each given by its eight
        /// corners in the order of GetCorners(). Every face normal and every edge-edge direction
        /// is among the cross products of the six edge directions of each volume.
        /// </summary>
        internal static bool Overlap(Vector3[] a, Vector3[] b)
        {
            Vector3[] edges =
            {
                a[1] - a[0], a[3] - a[0], a[4] - a[0], a[5] - a[1], a[6] - a[2], a[7] - a[3],
                b[1] - b[0], b[3] - b[0], b[4] - b[0], b[5] - b[1], b[6] - b[2], b[7] - b[3],
            };
            for (int i = 0; i < edges.Length; i++)
            {
                for (int j = i + 1; j < edges.Length; j++)
                {
                    Vector3 axis = Vector3.Cross(edges[i], edges[j]);
                    float minA, maxA, minB, maxB;
                    Project(a, axis, out minA, out maxA);
                    Project(b, axis, out minB, out maxB);
                    if (maxA < minB || maxB < minA)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private static void Project(Vector3[] points, Vector3 axis, out float min, out float max)
        {
            min = float.MaxValue;
            max = float.MinValue;
            foreach (Vector3 point in points)
            {
                float distance = Vector3.Dot(point, axis);
                min = global::System.Math.Min(min, distance);
                max = global::System.Math.Max(max, distance);
            }
        }

        private static Plane NewPlane(float x, float y, float z, float d)
        {
            float length = (float)global::System.Math.Sqrt((x * x) + (y * y) + (z * z));
            return new Plane { Normal = new Vector3(x, y, z) / length, D = d / length };
        }
    }
}
