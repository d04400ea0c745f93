namespace WaveEngine.Framework.UI
{
    /// <summary>
    /// Where a control sits across the height it is given.
    /// </summary>
    public enum VerticalAlignment
    {
        /// <summary>
        /// At the top edge.
        /// </summary>
        Top,

        /// <summary>
        /// In the middle.
        /// </summary>
        Center,

        /// <summary>
        /// At the bottom edge.
        /// </summary>
        Bottom
    }
}
