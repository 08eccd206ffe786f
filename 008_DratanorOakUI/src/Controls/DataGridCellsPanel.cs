using System.Collections.Immutable;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Dratanor.Oak.UI.Controls
{
    /// <summary>
    /// Display a number of cells (of <code>DataGridCell</code> type) in rows and columns.
    /// </summary>
    public sealed class DataGridCellsPanel : Panel
    {
        /// <summary>
        /// Replaced as a whole after every arrange pass, so hit testing always reads bounds from
        /// one complete pass.
        /// </summary>
        private ImmutableDictionary<(int ColumnIndex, int RowIndex), Rect> _cellBounds = ImmutableDictionary<(int ColumnIndex, int RowIndex), Rect>.Empty;

        static DataGridCellsPanel()
        {
            KeyboardNavigation.TabNavigationProperty.OverrideMetadata(typeof(DataGridCellsPanel),
                                        new FrameworkPropertyMetadata(KeyboardNavigationMode.Local));
        }

        /// <summary>
        /// Gets DataGridCellsPanel's parent presenter.
        /// </summary>
        private DataGridCellsPresenter ParentPresenter
        {
            get
            {
                // The panel sits two template levels below the presenter: its templated parent is
                // itself templated by the presenter.
                if (TemplatedParent is FrameworkElement parentElement)
                {
                    return parentElement.TemplatedParent as DataGridCellsPresenter;
                }
                return null;
            }
        }

        /// <summary>
        /// Set by MeasureOverride; ArrangeOverride reads it, so measure must run before arrange.
        /// </summary>
        internal double[] RowHeights { get; set; }

        /// <summary>
        /// Determines whether specified cell if visible (i.e. can be rendered).
        /// </summary>
        private bool IsCellVisible(int columnIndex, int rowIndex, DataGridViewport viewport)
        {
            return columnIndex >= viewport.FirstColumn && columnIndex <= viewport.LastColumn && rowIndex >= viewport.FirstRow && rowIndex <= viewport.LastRow;
        }

        /// <summary>
        /// When overridden in a derived class, positions child elements and determines a
        /// size for a <see cref="T:System.Windows.FrameworkElement"/> derived class.
        /// </summary>
        /// <param name="finalSize">The final area within the parent that this object should use to arrange itself and its children.</param>
        /// <returns>
        /// The actual size that is used after the element is arranged in layout.
        /// </returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            DataGridCellsPresenter owner = ParentPresenter;
            if (owner == null)
            {
                // parent has been unloaded from the Tree by this time.
                return Size.Empty;
            }

            // Every child is assumed to be a DataGridCell with a valid Info; a key that is not
            // found gives index -1 and throws below.
            DataGridCellsCollection cells = owner.Owner.Cells;

            int cellColumnCount = cells.ColumnCount;
            int cellRowCount = cells.RowCount;

            // assuming not all cells will be displayed,
            // create a 2-dimensional array with the size of all cells (including those that won't be
            // displayed) and hold references to all visible cells.  Of course, this is more a workaround
            // than a big solution.
            //
            // Cons: It's a performance penalty.
            // Pros: This allows us to avoid iterating over all cells of the grid every time we need
            // to access any given cell and also allows us to build up the column display offsets while
            // we're looping through the cells.
            var visibleCells = new DataGridCell[cellColumnCount, cellRowCount];

            foreach (UIElement child in InternalChildren)
            {
                var g = (DataGridCell)child;
                DataGridCellInfo info = g.Info;

                int columnIndex = cells.GetColumnIndex(info.CellKey);
                int rowIndex = cells.GetRowIndex(info.CellKey);
                
                visibleCells[columnIndex, rowIndex] = g;
            }

            DataGridViewport viewport = owner.Viewport;

            // Column widths come from the grid columns, so column count and order must match the
            // cell collection.
            DataGridColumn[] columns = owner.Owner.Columns.ToArray();

            // Detected off-screen left columns, which have offset = 0 but are actually at negative X offset.
            var columnOffsets = new double[cellColumnCount];
            var columnWidths = new double[cellColumnCount];
            double columnDisplayOffset = 0;

            // Columns left of the viewport push the start to a negative offset, for example widths
            // 50 and 70 before FirstColumn give -120.
            for (int columnIndex = 0; columnIndex < cellColumnCount; columnIndex++)
            {
                double width = columns[columnIndex].Width;
                columnWidths[columnIndex] = width;

                if (columnIndex < viewport.FirstColumn)
                {
                    columnDisplayOffset -= width;
                }
            }

            for (int columnIndex = 0; columnIndex < cellColumnCount; columnIndex++)
            {
                double width = columnWidths[columnIndex];
                columnOffsets[columnIndex] = columnDisplayOffset;
                columnDisplayOffset += width;
            }

            double rowDisplayOffset = 0;
            var cellBoundsBuilder = ImmutableDictionary.CreateBuilder<(int ColumnIndex, int RowIndex), Rect>();

            // Same for rows: heights 20 and 30 above FirstRow start row 0 at -50.
            for (int rowIndex = 0; rowIndex < viewport.FirstRow; rowIndex++)
            {
                rowDisplayOffset -= RowHeights[rowIndex];
            }
                                              
            // Loop for all rows, and for all columns:
            // Non-visible cells are not rendered but a display offsets is computed nevertheless.

            for (int rowIndex = 0; rowIndex < cellRowCount; rowIndex++)
            {
                double height = RowHeights[rowIndex];

                for (int columnIndex = 0; columnIndex < cellColumnCount; columnIndex++)
                {
                    DataGridCell cell = visibleCells[columnIndex, rowIndex];

                    double columnOffset = columnOffsets[columnIndex];
                    double width = columnWidths[columnIndex];

                    var rect = new Rect(columnOffset, rowDisplayOffset, width, height);
                    // Only cells that have a child element are arranged; the other slots stay
                    // null.
                    cell?.Arrange(rect);
                    if (cell != null)
                    {
                        cellBoundsBuilder[(columnIndex, rowIndex)] = rect;
                    }
                }

                rowDisplayOffset += height;
            }

            _cellBounds = cellBoundsBuilder.ToImmutable();
            return finalSize;
        }                

        internal DataGridCell GetClosestVisibleCell(Point position)
        {
            double closestDistance = double.PositiveInfinity;
            (int ColumnIndex, int RowIndex) closestCell = (-1, -1);

            foreach (var item in _cellBounds)
            {
                Rect bounds = item.Value;                

                double dx = 0;
                if (position.X < bounds.Left)
                {
                    dx = bounds.Left - position.X;
                }
                else if (position.X > bounds.Right)
                {
                    dx = position.X - bounds.Right;
                }
                else
                {
                    dx = 0;
                }

                double dy = 0;
                if (position.Y < bounds.Top)
                {
                    dy = bounds.Top - position.Y;
                }
                else if (position.Y > bounds.Bottom)
                {
                    dy = position.Y - bounds.Bottom;
                }
                else
                {
                    dy = 0;
                }

                // Manhattan distance to the rectangle; a point inside the rectangle gives 0.
                double distance = dx + dy;
                // A strict comparison keeps the first cell found on a tie, in dictionary order.
                if (distance < closestDistance)
                {
                    closestCell = item.Key;
                    closestDistance = distance;
                }
            }

            // Null when no bounds have been recorded.
            return InternalChildren.OfType<DataGridCell>().FirstOrDefault(x => x.Info.GetColumnIndex() == closestCell.ColumnIndex && x.Info.GetRowIndex() == closestCell.RowIndex);
        }

        /// <summary>
        /// When overridden in a derived class, measures the size in layout required for child elements and determines a size for the <see cref="T:System.Windows.FrameworkElement"/>-derived class.
        /// </summary>
        /// <param name="availableSize">The available size that parent can give to the child. May be (<see cref="F:System.Double.PositiveInfinity"/>, <see cref="F:System.Double.PositiveInfinity"/>).</param>
        /// <returns>
        /// The desired size that this element computed during the measure pass of the layout process.
        /// </returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            DataGridCellsPresenter owner = ParentPresenter;
            if (owner == null)
            {
                // parent has been unloaded from the Tree by this time.
                return Size.Empty;
            }

            DataGridCellsCollection cells = owner.Owner.Cells;

            _ = cells.ColumnCount;
            int rowCount = cells.RowCount;

            double[] columnWidth = owner.Owner.Columns.GetWidths().Item2;
            var rowHeight = new double[rowCount];

            for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                // Every row starts at 20 and only grows, so an empty row is 20 high.
                rowHeight[rowIndex] = 20; // 20 = dummy min height of the row
            }

            foreach (UIElement child in InternalChildren)
            {
                DataGridCellInfo info = ((DataGridCell)child).Info;
                int columnIndex = cells.GetColumnIndex(info.CellKey);
                int rowIndex = cells.GetRowIndex(info.CellKey);

                // The measurement of the cell is contrained only horizontally as all cells must know the width of all
                // the cells in that column. For the height of the cell, it is by definition constrained (its
                // parent presenter defines the extent of the scrolling viewport) but we want our row to pick the maximum
                // desired height of all its cells so instead, we'll let it grow as taller as possible.

                Size size = new Size(columnWidth[columnIndex], double.PositiveInfinity);
                child.Measure(size);
                // A row's height is the tallest measured cell in it.
                rowHeight[rowIndex] = System.Math.Max(child.DesiredSize.Height, rowHeight[rowIndex]);
            }

            double rowsHeight = rowHeight.Sum();
            // Stored for ArrangeOverride, which indexes it with the same row count.
            RowHeights = rowHeight;
            return new Size(columnWidth.Sum(), rowsHeight);
        }

        /// <summary>
        /// Notify Panel about the changes. (<see cref="P:System.Windows.Controls.Panel.IsItemsHost"/> property assigned)
        /// </summary>
        /// <param name="oldIsItemsHost">The old is items host.</param>
        /// <param name="newIsItemsHost">The new is items host.</param>
        protected override void OnIsItemsHostChanged(bool oldIsItemsHost, bool newIsItemsHost)
        {
            base.OnIsItemsHostChanged(oldIsItemsHost, newIsItemsHost);
            if (newIsItemsHost)
            {
                if (ParentPresenter is ItemsControl parentPresenter)
                {
                    IItemContainerGenerator itemContainerGenerator = parentPresenter.ItemContainerGenerator;
                    // Registers only when this panel is the generator's own panel, so a nested
                    // panel does not take over as items host.
                    if (itemContainerGenerator != null && itemContainerGenerator == itemContainerGenerator.GetItemContainerGeneratorForPanel(this))
                    {
                        if (parentPresenter is DataGridCellsPresenter cellPresenter)
                        {
                            cellPresenter.InternalItemsHost = this;
                            return;
                        }
                    }
                }
            }
            else if (ParentPresenter is ItemsControl parentPresenter)
            {
                if (parentPresenter is DataGridCellsPresenter cellPresenter)
                {
                    // Unregisters only when the presenter still points at this panel, so the panel
                    // that replaced it stays registered.
                    if (cellPresenter.InternalItemsHost == this)
                    {
                        cellPresenter.InternalItemsHost = null;
                    }
                }
            }
        }
    }
}
