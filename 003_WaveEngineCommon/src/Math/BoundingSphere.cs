namespace WaveEngine.Common.Math
{
    /// <summary>
    /// Sphere of Radius around Center.
    /// </summary>
    public struct BoundingSphere
    {
        public Vector3 Center;
        public float Radius;

        /// <summary>
        /// Sphere from its centre and radius.
        /// </summary>
        public BoundingSphere(Vector3 center, float radius)
        {
            this.Center = center;
            this.Radius = radius;
        }

        /// <summary>
        /// Whether the sphere is at least partly inside the frustum.
        /// </summary>
        public bool Intersects(BoundingFrustum frustum)
        {
            ContainmentType containment;
            frustum.Contains(ref this, out containment);
            return containment != ContainmentType.Disjoint;
        }

        /// <summary>
        /// Whether the sphere and the box overlap.
        /// </summary>
        public void Intersects(ref BoundingBox box, out bool result)
        {
            Vector3 nearest = new Vector3(
                MathHelper.Clamp(this.Center.X, box.Min.X, box.Max.X),
                MathHelper.Clamp(this.Center.Y, box.Min.Y, box.Max.Y),
                MathHelper.Clamp(this.Center.Z, box.Min.Z, box.Max.Z));
            result = (this.Center - nearest).LengthSquared() <= this.Radius * this.Radius;
        }

        /// <summary>
        /// Whether the two spheres overlap.
        /// </summary>
        public void Intersects(ref BoundingSphere sphere, out bool result)
        {
            float radii = this.Radius + sphere.Radius;
            result = (this.Center - sphere.Center).LengthSquared() <= radii * radii;
        }

        /// <summary>
        /// Which side of the plane (unit normal) the sphere lies on, or whether it crosses it.
        /// </summary>
        public void Intersects(ref Plane plane, out PlaneIntersectionType result)
        {
            float distance = plane.DotCoordinate(this.Center);
            result = distance > this.Radius ? PlaneIntersectionType.Front
                : (distance < -this.Radius ? PlaneIntersectionType.Back : PlaneIntersectionType.Intersecting);
        }

        /// <summary>
        /// Distance along the ray (in units of its direction's length) to where it enters the
        /// sphere: 0 when it starts inside, null when it misses.
        /// </summary>
        public void Intersects(ref Ray ray, out float? result)
        {
            Vector3 offset = ray.Position - this.Center;
            float c = offset.LengthSquared() - (this.Radius * this.Radius);
            float b = Vector3.Dot(offset, ray.Direction);
            float a = ray.Direction.LengthSquared();
            float discriminant = (b * b) - (a * c);
            if (c <= 0f)
            {
                result = 0f;
            }
            else if (b > 0f || discriminant < 0f)
            {
                result = null;
            }
            else
            {
                result = (-b - (float)global::System.Math.Sqrt(discriminant)) / a;
            }
        }
    }
}
