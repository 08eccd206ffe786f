/*
 * Reads a tblGrid element into its ordered list of grid column widths. Each gridCol is parsed by
 * GridColumn.Read.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Xml.Linq;

namespace Dratanor.DrawingML.Primitives
{
	/// <summary>Represents the table grid tag in a Drawing ML document.</summary>
	/// <remarks>See https://msdn.microsoft.com/en-us/library/documentformat.openxml.drawing.tablegrid.aspx for relevant documentation.</remarks>
	public sealed class TableGrid
	{
		private static readonly XName s_gridColumn = XName.Get("gridCol", "http://schemas.openxmlformats.org/drawingml/2006/main");
		private static readonly XName s_name = XName.Get("tblGrid", "http://schemas.openxmlformats.org/drawingml/2006/main");

		public static TableGrid Read(XElement tableGrid)
		{
			if (tableGrid.Name != s_name)
			{
				throw new ArgumentException("Can only parse tableGrid XElement types.");
			}

			return new TableGrid(ReadGridColumns(tableGrid));
		}

		public TableGrid(ImmutableArray<GridColumn> gridColumns)
		{
			this.GridColumns = gridColumns;
		}

		public ImmutableArray<GridColumn> GridColumns { get; }

		private static ImmutableArray<GridColumn> ReadGridColumns(XElement tableGrid)
		{
			// Order is kept, so the index in GridColumns matches the grid column position. No
			// gridCol children give an empty array. One unparsable width throws for the whole
			// grid.
			return tableGrid.Elements(s_gridColumn)
				.Select(x => GridColumn.Read(x))
				.ToImmutableArray();
		}
	}
}
