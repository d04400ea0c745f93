using System.Collections.Generic;
using WaveEngine.Common.Math;
using WaveEngine.Framework;
using WaveEngine.Framework.UI;

namespace WaveEngine.Components.UI
{
    /// <summary>
    /// The control of a grid: lays each child into its row and column, relative to the grid.
    /// </summary>
    public class GridControl : Control
    {
        /// <summary>
        /// The row of a grid child, from 0.
        /// </summary>
        public static readonly DependencyProperty RowProperty = DependencyProperty.Register(typeof(GridControl), new PropertyMetadata(0, (o, v) => ((UIBase)o).Row = (int)v));

        /// <summary>
        /// The column of a grid child, from 0.
        /// </summary>
        public static readonly DependencyProperty ColumnProperty = DependencyProperty.Register(typeof(GridControl), new PropertyMetadata(0, (o, v) => ((UIBase)o).Column = (int)v));

        /// <summary>
        /// Number of instances created, used for names.
        /// </summary>
        private static int instances;

        /// <summary>
        /// Initializes a new instance of the <see cref="GridControl"/> class.
        /// </summary>
        internal GridControl()
            : base("GridControl" + instances++)
        {
        }

        /// <summary>
        /// Gets the rows.
        /// </summary>
        internal List<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();

        /// <summary>
        /// Gets the columns.
        /// </summary>
        internal List<ColumnDefinition> ColumnDefinitions { get; } = new List<ColumnDefinition>();

        /// <summary>
        /// Gets the children laid into cells.
        /// </summary>
        internal List<UIBase> Children { get; } = new List<UIBase>();

        /// <summary>
        /// Places the grid, then each child in its cell.
        /// </summary>
        /// <param name="finalSize">The area given to the grid.</param>
        public override void Arrange(RectangleF finalSize)
        {
            base.Arrange(finalSize);
            float[] rows = Offsets(this.RowDefinitions.ConvertAll(r => r.Height), this.Height);
            float[] columns = Offsets(this.ColumnDefinitions.ConvertAll(c => c.Width), this.Width);
            foreach (UIBase child in this.Children)
            {
                var cell = new RectangleF(columns[child.Column], rows[child.Row], columns[child.Column + 1] - columns[child.Column], rows[child.Row + 1] - rows[child.Row]);
                child.Control.Measure(new Vector2(cell.Width, cell.Height));
                child.Control.Arrange(cell);
            }
        }

        /// <summary>
        /// Gets where each row or column starts, and where the last ends.
        /// </summary>
        /// <param name="lengths">The lengths.</param>
        /// <param name="total">The grid's length.</param>
        /// <returns>The offsets, one more than the lengths.</returns>
        private static float[] Offsets(List<GridLength> lengths, float total)
        {
            if (lengths.Count == 0)
            {
                lengths.Add(new GridLength(1, GridUnitType.Star));
            }

            float fixedLength = 0;
            float stars = 0;
            foreach (GridLength length in lengths)
            {
                fixedLength += length.GridUnitType == GridUnitType.Fixed ? length.Value : 0;
                stars += length.GridUnitType == GridUnitType.Star ? length.Value : 0;
            }

            var offsets = new float[lengths.Count + 1];
            for (int i = 0; i < lengths.Count; i++)
            {
                float size = lengths[i].GridUnitType == GridUnitType.Fixed ? lengths[i].Value : (total - fixedLength) * lengths[i].Value / stars;
                offsets[i + 1] = offsets[i] + size;
            }

            return offsets;
        }
    }
}
