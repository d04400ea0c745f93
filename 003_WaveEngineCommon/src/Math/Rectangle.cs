namespace WaveEngine.Common.Math
{
    /// <summary>
    /// Integer rectangle: top-left corner (X, Y) and size.
    /// </summary>
    public struct Rectangle
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        /// <summary>
        /// Whether the two rectangles overlap; rectangles that only share an edge do not.
        /// </summary>
        public bool Intersects(Rectangle value)
        {
            return value.X < this.X + this.Width && this.X < value.X + value.Width
                && value.Y < this.Y + this.Height && this.Y < value.Y + value.Height;
        }
    }
}
