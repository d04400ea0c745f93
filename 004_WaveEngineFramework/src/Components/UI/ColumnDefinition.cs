namespace WaveEngine.Components.UI
{
    /// <summary>
    /// A column of a grid.
    /// </summary>
    public class ColumnDefinition
    {
        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        public GridLength Width { get; set; }
    }
}
