namespace WaveEngine.Framework.UI
{
    /// <summary>
    /// Space around the four sides of a control.
    /// </summary>
    public struct Thickness
    {
        /// <summary>
        /// Space on the left.
        /// </summary>
        public float Left;

        /// <summary>
        /// Space on the top.
        /// </summary>
        public float Top;

        /// <summary>
        /// Space on the right.
        /// </summary>
        public float Right;

        /// <summary>
        /// Space on the bottom.
        /// </summary>
        public float Bottom;

        /// <summary>
        /// Initializes a new instance of the <see cref="Thickness"/> struct.
        /// </summary>
        /// <param name="left">Space on the left.</param>
        /// <param name="top">Space on the top.</param>
        /// <param name="right">Space on the right.</param>
        /// <param name="bottom">Space on the bottom.</param>
        public Thickness(float left, float top, float right, float bottom)
        {
            this.Left = left;
            this.Top = top;
            this.Right = right;
            this.Bottom = bottom;
        }
    }
}
