namespace WaveEngine.Framework.UI
{
    /// <summary>
    /// How lines of text line up within their block.
    /// </summary>
    public enum TextAlignment
    {
        /// <summary>
        /// Against the left edge.
        /// </summary>
        Left,

        /// <summary>
        /// Centred.
        /// </summary>
        Center,

        /// <summary>
        /// Against the right edge.
        /// </summary>
        Right
    }
}
