/*
 * Reads a tbl element in a fixed order: exactly one tblPr, then exactly one tblGrid, then any
 * number of tr rows in document order. Because of this order, a missing properties tag is reported
 * before grid or row problems. Grid widths and row cells are stored side by side. Nothing checks
 * that a row's cell count matches the grid's column count.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Xml.Linq;

namespace Dratanor.DrawingML.Primitives
{
	/// <summary>Represents the table tag in a Drawing ML document.</summary>
	/// <remarks>See https://msdn.microsoft.com/en-us/library/documentformat.openxml.drawing.table.aspx for relevant documentation.</remarks>
	public sealed class Table
	{
		private static readonly XName s_name = XName.Get("tbl", "http://schemas.openxmlformats.org/drawingml/2006/main");
		private static readonly XName s_tableGrid = XName.Get("tblGrid", "http://schemas.openxmlformats.org/drawingml/2006/main");
		private static readonly XName s_tableProperties = XName.Get("tblPr", "http://schemas.openxmlformats.org/drawingml/2006/main");
		private static readonly XName s_tableRow = XName.Get("tr", "http://schemas.openxmlformats.org/drawingml/2006/main");

		public static Table Read(XElement table)
		{
			if (table.Name != s_name)
			{
				throw new ArgumentException("Can only parse table XElement types.");
			}

			var tableProperties = ReadTableProperties(table);
			var tableGrid = ReadTableGrid(table);
			// Rows are optional, and a table with no tr gives an empty array.
			var tableRows = ReadTableRows(table);

			return new Table(tableProperties, tableGrid, tableRows);
		}

		public Table(TableProperties tableProperties, TableGrid tableGrid, ImmutableArray<Row> rows)
		{
			// Only tableProperties is null-checked. Read never passes null for the grid, but a
			// direct caller could.
			this.TableProperties = tableProperties ?? throw new ArgumentNullException(nameof(tableProperties));
			this.TableGrid = tableGrid;
			this.Rows = rows;
		}

		public ImmutableArray<Row> Rows { get; }

		public TableGrid TableGrid { get; }

		public TableProperties TableProperties { get; }

		private static TableGrid ReadTableGrid(XElement table)
		{
			var tableGrids = table.Elements(s_tableGrid);
			if (tableGrids.Count() != 1)
			{
				throw new ArgumentException("There must be at exactly 1 table grid tag per table.");
			}
			return Primitives.TableGrid.Read(tableGrids.First());
		}

		private static TableProperties ReadTableProperties(XElement table)
		{
			var tableProperties = table.Elements(s_tableProperties);
			if (tableProperties.Count() != 1)
			{
				throw new ArgumentException("There must be at exactly 1 table properties tag per table.");
			}
			return Primitives.TableProperties.Read(tableProperties.First());
		}

		private static ImmutableArray<Row> ReadTableRows(XElement table)
		{
			// ToImmutableArray reads every row right away. A malformed cell anywhere in the table
			// therefore throws from Table.Read, not later when Rows is used.
			return table.Elements(s_tableRow)
				.Select(x => Dratanor.DrawingML.Primitives.Row.Read(x))
				.ToImmutableArray();
		}
	}
}
