namespace WaveEngine.Components.UI
{
    /// <summary>
    /// How a grid row or column length is given.
    /// </summary>
    public enum GridUnitType
    {
        /// <summary>
        /// In pixels.
        /// </summary>
        Fixed,

        /// <summary>
        /// As a share of the length the fixed rows or columns leave.
        /// </summary>
        Star
    }
}
