namespace WaveEngine.Common.Math
{
    /// <summary>
    /// Axis-aligned box from Min to Max.
    /// </summary>
    public struct BoundingBox
    {
        public Vector3 Min;
        public Vector3 Max;

        /// <summary>
        /// The eight corners: 0-3 are the face at Max.Z (top-left, top-right, bottom-right,
        /// bottom-left, looking down -Z), 4-7 the same at Min.Z, so corner i is joined to i + 4.
        /// </summary>
        public Vector3[] GetCorners()
        {
            Vector3[] corners = new Vector3[8];
            this.GetCorners(corners);
            return corners;
        }

        /// <summary>
        /// Writes the eight corners, in the order of GetCorners(), into the array.
        /// </summary>
        public void GetCorners(Vector3[] corners)
        {
            for (int i = 0; i < 8; i++)
            {
                corners[i] = new Vector3(
                    ((i & 3) == 1 || (i & 3) == 2) ? this.Max.X : this.Min.X,
                    (i & 3) < 2 ? this.Max.Y : this.Min.Y,
                    i < 4 ? this.Max.Z : this.Min.Z);
            }
        }
    }
}
