using System;
using System.Windows;
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Controls
{
    /// <summary>
    /// Shows the cells of its data grid, one <see cref="DataGridCell"/> for each cell value, laid out
    /// in rows and columns by the <see cref="DataGridCellsPanel"/> it hosts.
    /// </summary>
    public sealed class DataGridCellsPresenter : ItemsControl
    {
        internal DataGridCellsPresenter(DataGrid owner)
        {
            Owner = owner ?? throw new ArgumentNullException(nameof(owner));
            ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(DataGridCellsPanel)));
            Focusable = false;
        }

        /// <summary>
        /// The panel that hosts the cells, once the presenter's template has made it.
        /// </summary>
        internal DataGridCellsPanel InternalItemsHost { get; set; }

        internal DataGrid Owner { get; }

        internal DataGridViewport Viewport => Owner.Viewport;

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);
            ((DataGridCell)element).ClearCell();
        }

        protected override DependencyObject GetContainerForItemOverride() => new DataGridCell();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is DataGridCell;

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            ((DataGridCell)element).PrepareCell(item, ((DataGridCellValue)item).Info, Owner);
        }
    }
}
