namespace WaveEngine.Common.Math
{
    /// <summary>
    /// Box of half size HalfExtent around Center, rotated by Orientation.
    /// </summary>
    public struct BoundingOrientedBox
    {
        public Vector3 Center;
        public Vector3 HalfExtent;
        public Quaternion Orientation;

        /// <summary>
        /// Box from its centre, half size and rotation.
        /// </summary>
        public BoundingOrientedBox(Vector3 center, Vector3 halfExtent, Quaternion orientation)
        {
            this.Center = center;
            this.HalfExtent = halfExtent;
            this.Orientation = orientation;
        }

        /// <summary>
        /// The unrotated box that covers an axis-aligned box.
        /// </summary>
        public static BoundingOrientedBox CreateFromBoundingBox(BoundingBox box)
        {
            return new BoundingOrientedBox((box.Min + box.Max) / 2, (box.Max - box.Min) / 2, Quaternion.Identity);
        }

        /// <summary>
        /// Whether the box and the frustum overlap.
        /// </summary>
        public bool Intersects(BoundingFrustum frustum)
        {
            return BoundingFrustum.Overlap(this.GetCorners(), frustum.GetCorners());
        }

        /// <summary>
        /// Whether the two boxes overlap.
        /// </summary>
        public bool Intersects(ref BoundingBox box)
        {
            return BoundingFrustum.Overlap(this.GetCorners(), box.GetCorners());
        }

        /// <summary>
        /// Whether the two boxes overlap.
        /// </summary>
        public bool Intersects(ref BoundingOrientedBox box)
        {
            return BoundingFrustum.Overlap(this.GetCorners(), box.GetCorners());
        }

        /// <summary>
        /// Whether the box and the sphere overlap.
        /// </summary>
        public bool Intersects(ref BoundingSphere sphere)
        {
            Vector3 local = this.ToLocal(sphere.Center);
            Vector3 nearest = new Vector3(
                MathHelper.Clamp(local.X, -this.HalfExtent.X, this.HalfExtent.X),
                MathHelper.Clamp(local.Y, -this.HalfExtent.Y, this.HalfExtent.Y),
                MathHelper.Clamp(local.Z, -this.HalfExtent.Z, this.HalfExtent.Z));
            return (local - nearest).LengthSquared() <= sphere.Radius * sphere.Radius;
        }

        /// <summary>
        /// Which side of the plane (unit normal) the box lies on, or whether it crosses it.
        /// </summary>
        public PlaneIntersectionType Intersects(ref Plane plane)
        {
            Matrix rotation;
            Matrix.CreateFromQuaternion(ref this.Orientation, out rotation);
            float radius = (this.HalfExtent.X * global::System.Math.Abs((plane.Normal.X * rotation.M11) + (plane.Normal.Y * rotation.M12) + (plane.Normal.Z * rotation.M13)))
                + (this.HalfExtent.Y * global::System.Math.Abs((plane.Normal.X * rotation.M21) + (plane.Normal.Y * rotation.M22) + (plane.Normal.Z * rotation.M23)))
                + (this.HalfExtent.Z * global::System.Math.Abs((plane.Normal.X * rotation.M31) + (plane.Normal.Y * rotation.M32) + (plane.Normal.Z * rotation.M33)));
            float distance = plane.DotCoordinate(this.Center);
            return distance > radius ? PlaneIntersectionType.Front
                : (distance < -radius ? PlaneIntersectionType.Back : PlaneIntersectionType.Intersecting);
        }

        /// <summary>
        /// Distance along the ray (in units of its direction's length) to where it enters the
        /// box: 0 when it starts inside, null when it misses.
        /// </summary>
        public float? Intersects(ref Ray ray)
        {
            Vector3 origin = this.ToLocal(ray.Position);
            Vector3 direction = this.ToLocal(ray.Direction + this.Center);
            float near = 0f, far = float.MaxValue;
            bool hit = Slab(origin.X, direction.X, this.HalfExtent.X, ref near, ref far)
                && Slab(origin.Y, direction.Y, this.HalfExtent.Y, ref near, ref far)
                && Slab(origin.Z, direction.Z, this.HalfExtent.Z, ref near, ref far);
            return hit ? near : (float?)null;
        }

        /// <summary>
        /// Whether the frustum is outside, partly inside or wholly inside the box.
        /// </summary>
        public ContainmentType Contains(BoundingFrustum frustum)
        {
            Vector3[] corners = frustum.GetCorners();
            if (!BoundingFrustum.Overlap(this.GetCorners(), corners))
            {
                return ContainmentType.Disjoint;
            }

            foreach (Vector3 corner in corners)
            {
                Vector3 local = this.ToLocal(corner);
                if (global::System.Math.Abs(local.X) > this.HalfExtent.X || global::System.Math.Abs(local.Y) > this.HalfExtent.Y || global::System.Math.Abs(local.Z) > this.HalfExtent.Z)
                {
                    return ContainmentType.Intersects;
                }
            }

            return ContainmentType.Contains;
        }

        /// <summary>
        /// The frustum that covers the same volume as the box (an orthographic view of it).
        /// </summary>
        public BoundingFrustum ConvertToFrustum()
        {
            Matrix rotation;
            Matrix.CreateFromQuaternion(ref this.Orientation, out rotation);
            Vector3 backward = new Vector3(rotation.M31, rotation.M32, rotation.M33) * this.HalfExtent.Z;
            Vector3 origin = this.Center - backward;
            Matrix clipToWorld = new Matrix
            {
                M11 = rotation.M11 * this.HalfExtent.X, M12 = rotation.M12 * this.HalfExtent.X, M13 = rotation.M13 * this.HalfExtent.X,
                M21 = rotation.M21 * this.HalfExtent.Y, M22 = rotation.M22 * this.HalfExtent.Y, M23 = rotation.M23 * this.HalfExtent.Y,
                M31 = backward.X * 2f, M32 = backward.Y * 2f, M33 = backward.Z * 2f,
                M41 = origin.X, M42 = origin.Y, M43 = origin.Z, M44 = 1f,
            };
            Matrix worldToClip;
            Matrix.Invert(ref clipToWorld, out worldToClip);
            return new BoundingFrustum(worldToClip);
        }

        /// <summary>
        /// Writes the eight corners from startIndex on: 0-3 the face at local +Z (top-left,
        /// top-right, bottom-right, bottom-left), 4-7 the same at local -Z.
        /// </summary>
        public void GetCorners(Vector3[] corners, int startIndex)
        {
            Matrix world;
            Matrix.CreateFromQuaternion(ref this.Orientation, out world);
            world.Translation = this.Center;
            for (int i = 0; i < 8; i++)
            {
                Vector3 local = new Vector3(
                    ((i & 3) == 1 || (i & 3) == 2) ? this.HalfExtent.X : -this.HalfExtent.X,
                    (i & 3) < 2 ? this.HalfExtent.Y : -this.HalfExtent.Y,
                    i < 4 ? this.HalfExtent.Z : -this.HalfExtent.Z);
                Vector3.Transform(ref local, ref world, out corners[startIndex + i]);
            }
        }

        private Vector3[] GetCorners()
        {
            Vector3[] corners = new Vector3[8];
            this.GetCorners(corners, 0);
            return corners;
        }

        /// <summary>
        /// A world point in the box's own axes, relative to its centre.
        /// </summary>
        private Vector3 ToLocal(Vector3 point)
        {
            Matrix rotation;
            Matrix.CreateFromQuaternion(ref this.Orientation, out rotation);
            Vector3 offset = point - this.Center;
            return new Vector3(
                (offset.X * rotation.M11) + (offset.Y * rotation.M12) + (offset.Z * rotation.M13),
                (offset.X * rotation.M21) + (offset.Y * rotation.M22) + (offset.Z * rotation.M23),
                (offset.X * rotation.M31) + (offset.Y * rotation.M32) + (offset.Z * rotation.M33));
        }

        /// <summary>
        /// Narrows near..far to where the ray is between -extent and extent on one axis.
        /// </summary>
        private static bool Slab(float origin, float direction, float extent, ref float near, ref float far)
        {
            if (direction == 0f)
            {
                return origin >= -extent && origin <= extent;
            }

            float t1 = (-extent - origin) / direction;
            float t2 = (extent - origin) / direction;
            near = global::System.Math.Max(near, global::System.Math.Min(t1, t2));
            far = global::System.Math.Min(far, global::System.Math.Max(t1, t2));
            return near <= far;
        }
    }
}
