/*
 * Parses a DrawingML XML document into a graphic, has the injected table reader turn its table
 * into a cell builder, and copies each cell's data into a plain two-dimensional array.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.DrawingML;
using Dratanor.DrawingML.Primitives;
using System;
using System.Xml.Linq;

namespace Dratanor.Data.Readers.SpreadsheetML;

/// <inheritdoc cref="IDrawingMLReader" />
public sealed class DrawingMLReader : IDrawingMLReader
{
    private readonly IDrawingMLTableReader _tableReader;

    /// <summary>
    /// Initialized an instance of <see cref="DrawingMLReader"/>.
    /// </summary>
    /// <param name="tableReader"><see cref="IDrawingMLTableReader"/> used to read the table of a DrawingML graphic.</param>
    public DrawingMLReader(IDrawingMLTableReader tableReader)
    {
        _tableReader = tableReader
            ?? throw new ArgumentNullException(nameof(tableReader));
    }

    /// <inheritdoc cref="IDrawingMLReader.Read(XDocument)" />
    public CellData[,] Read(XDocument document)
    {
        if (document is null) { throw new ArgumentNullException(nameof(document)); }

        Graphic graphic = DrawingMLParser.ReadDrawingML(document);
        RawData<ContentCell>.Builder data = _tableReader.Read(graphic);
        // The array is indexed [column, row] like the builder, so a table with 3 grid columns and
        // 2 rows gives a 3 by 2 array.
        CellData[,] raw = new CellData[data.ColumnCount, data.RowCount];
        for (int ci = 0; ci < data.ColumnCount; ci++)
        {
            for (int ri = 0; ri < data.RowCount; ri++)
            {
                // With DrawingMLTableReader every slot is filled before it returns, so no cell
                // here is null when its data is read.
                raw[ci, ri] = data[ci, ri].Data;
            }
        }
        return raw;
    }
}
