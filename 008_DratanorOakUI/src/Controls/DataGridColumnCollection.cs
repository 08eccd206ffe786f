using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Dratanor.Oak.UI.Controls
{
    /// <summary>
    /// The columns of a data grid, one for each column of its data source, in the source's order;
    /// rebuilt whenever the source is set.
    /// </summary>
    internal sealed class DataGridColumnCollection : ObservableCollection<DataGridColumn>
    {
        /// <summary>
        /// The width of a column, as the data sheet shows columns (no column stores one of its own).
        /// </summary>
        internal const double DefaultWidth = 72;

        internal void ClearDataSource() => Clear();

        /// <summary>
        /// The columns' widths in their order, and their sum.
        /// </summary>
        internal (double Total, double[] Widths) GetWidths()
        {
            var widths = this.Select(x => x.Width).ToArray();
            return (widths.Sum(), widths);
        }

        internal void SetDataSource(IDataGridDataSource dataSource)
        {
            if (dataSource == null)
            {
                throw new ArgumentNullException(nameof(dataSource));
            }

            Clear();
            foreach (var column in dataSource.Columns)
            {
                Add(new DataGridColumn(column.Key, column.Header, DefaultWidth));
            }
        }
    }
}
