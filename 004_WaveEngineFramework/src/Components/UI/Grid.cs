using System.Collections.Generic;

namespace WaveEngine.Components.UI
{
    /// <summary>
    /// A panel of rows and columns; each element added goes into the cell its row and column give.
    /// </summary>
    public class Grid : UIBase
    {
        /// <summary>
        /// Number of grids created, used for names.
        /// </summary>
        private static int instances;

        /// <summary>
        /// Initializes a new instance of the <see cref="Grid"/> class.
        /// </summary>
        public Grid()
            : base("Grid" + instances++, new GridControl())
        {
        }

        /// <summary>
        /// Gets the rows.
        /// </summary>
        public List<RowDefinition> RowDefinitions
        {
            get { return this.GridControl.RowDefinitions; }
        }

        /// <summary>
        /// Gets the columns.
        /// </summary>
        public List<ColumnDefinition> ColumnDefinitions
        {
            get { return this.GridControl.ColumnDefinitions; }
        }

        /// <summary>
        /// Gets the grid control.
        /// </summary>
        private GridControl GridControl
        {
            get { return (GridControl)this.Control; }
        }

        /// <summary>
        /// Adds an element as a child, laid into its cell.
        /// </summary>
        /// <param name="element">The element.</param>
        public void Add(UIBase element)
        {
            this.entity.AddChild(element.Entity);
            this.GridControl.Children.Add(element);
        }
    }
}
