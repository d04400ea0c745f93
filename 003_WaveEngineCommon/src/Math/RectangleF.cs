namespace WaveEngine.Common.Math
{
    /// <summary>
    /// Float rectangle: top-left corner (X, Y) and size, Y growing downwards.
    /// </summary>
    public struct RectangleF
    {
        public float X;
        public float Y;
        public float Width;
        public float Height;

        /// <summary>
        /// Rectangle from its corner and size.
        /// </summary>
        public RectangleF(float x, float y, float width, float height)
        {
            this.X = x;
            this.Y = y;
            this.Width = width;
            this.Height = height;
        }

        /// <summary>
        /// Gets the X of the left edge.
        /// </summary>
        public float Left
        {
            get { return this.X; }
        }

        /// <summary>
        /// Gets the X of the right edge.
        /// </summary>
        public float Right
        {
            get { return this.X + this.Width; }
        }

        /// <summary>
        /// Gets the Y of the top edge.
        /// </summary>
        public float Top
        {
            get { return this.Y; }
        }

        /// <summary>
        /// Gets the Y of the bottom edge.
        /// </summary>
        public float Bottom
        {
            get { return this.Y + this.Height; }
        }
    }
}
