using System;
using System.Windows;
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Controls
{
    /// <summary>
    /// Shows a header for each row of its data grid, stacked beside the rows by the
    /// <see cref="DataGridRowHeaderPanel"/> it hosts.
    /// </summary>
    public sealed class DataGridRowHeadersPresenter : ItemsControl
    {
        internal DataGridRowHeadersPresenter(DataGrid parentDataGrid)
        {
            ParentDataGrid = parentDataGrid ?? throw new ArgumentNullException(nameof(parentDataGrid));
            ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(DataGridRowHeaderPanel)));
            Focusable = false;
        }

        /// <summary>
        /// The panel that hosts the headers, once the presenter's template has made it.
        /// </summary>
        internal DataGridRowHeaderPanel InternalItemsHost { get; set; }

        internal DataGrid ParentDataGrid { get; }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);
            ((DataGridRowHeader)element).ClearHeader();
        }

        protected override DependencyObject GetContainerForItemOverride() => new DataGridRowHeader();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is DataGridRowHeader;

        /// <summary>
        /// The header takes its content from its row's header (the base would make the row itself
        /// its content, which the transfer would then keep).
        /// </summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            ((DataGridRowHeader)element).PrepareRowHeader(item, (DataGridRow)item);
        }
    }
}
