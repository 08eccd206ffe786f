/*
 * Defines what a data grid needs to read and edit tabular text content. The grid reads Columns,
 * Rows and each cell's content and type by key, and writes through the SetCellContent and
 * ClearCellContent calls. It grows the table by count, removes rows and columns by dimension key,
 * and exchanges rectangular blocks of keys with the clipboard. Listeners learn of changes through
 * the two events instead of re-reading the lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Oak.Core;
using Dratanor.Oak.UI.Controls.DataGridEditor;

namespace Dratanor.Oak.UI.Controls
{
    /// <summary>
    /// The cells, columns and rows a data grid shows and edits, addressed by their data keys;
    /// ContentChanged reports changed cell values and StructureChanged changed rows or columns.
    /// </summary>
    public interface IDataGridDataSource
    {
        ImmutableList<DataGridColumnInfo> Columns { get; }

        ImmutableList<DataGridRowInfo> Rows { get; }

        IEvent<IDataGridDataSource, DataGridDataSourceContentEventArgs> ContentChanged { get; }

        IEvent<IDataGridDataSource, EventArgs> StructureChanged { get; }

        void AddColumns(int count);

        void AddRows(int count);

        bool CanParseClipboardDataToContent();

        void ClearCellContent(ImmutableArray<CellDataKey> cellDataKeys);

        ITextContent GetCellContent(CellDataKey key);

        DataGridCellType GetCellType(CellDataKey key);

        Maybe<ITextContent[,]> GetClipboardContent();

        void RemoveColumn(DataDimensionKey dimensionKey);

        void RemoveRow(DataDimensionKey dimensionKey);

        void SetCellContent(CellDataKey key, ITextContent value);

        /// <summary>
        /// Writes one value into every listed key, whereas the dictionary overload below gives each
        /// key its own value.
        /// </summary>
        void SetCellContent(ImmutableArray<CellDataKey> keys, ITextContent value);

        void SetCellContent(ImmutableDictionary<CellDataKey, ITextContent> keyValuePairs);

        void SetClipboardData(CellDataKey[,] keys, IEnumerable<ClipboardFormat> formats);
    }
}
