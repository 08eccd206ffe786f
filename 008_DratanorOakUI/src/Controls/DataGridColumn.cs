using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.UI.Controls
{
    /// <summary>
    /// One column of a data grid: the data dimension it shows, its header and its width.
    /// </summary>
    public sealed class DataGridColumn
    {
        internal DataGridColumn(DataDimensionKey dimensionKey, string header, double width)
        {
            DimensionKey = dimensionKey;
            Header = header;
            Width = width;
        }

        public DataDimensionKey DimensionKey { get; }

        public string Header { get; }

        public double Width { get; }
    }
}
