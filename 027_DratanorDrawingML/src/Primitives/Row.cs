/*
 * Reads a tr element into the ordered list of its tc cells. Each cell is parsed by Column.Read.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Xml.Linq;

namespace Dratanor.DrawingML.Primitives
{
	/// <summary>Represents the table row tag in a Drawing ML document.</summary>
	/// <remarks>See https://msdn.microsoft.com/en-us/library/documentformat.openxml.drawing.tablerow.aspx for relevant documentation.</remarks>
	public sealed class Row
	{
		private static readonly XName s_name = XName.Get("tr", "http://schemas.openxmlformats.org/drawingml/2006/main");
		private static readonly XName s_tableColumn = XName.Get("tc", "http://schemas.openxmlformats.org/drawingml/2006/main");

		public static Row Read(XElement row)
		{
			if (row.Name != s_name)
			{
				throw new ArgumentException("Can only parse row XElement types.");
			}

			return new Row(ReadTableColumns(row));
		}

		public Row(ImmutableArray<Column> columns)
		{
			Columns = columns;
		}

		public ImmutableArray<Column> Columns { get; }

		private static ImmutableArray<Column> ReadTableColumns(XElement table)
		{
			// The element passed in is the tr row. Cells keep document order, and a row with no tc
			// gives an empty array. An exception from any single cell fails the whole row.
			return table.Elements(s_tableColumn)
				.Select(x => Column.Read(x))
				.ToImmutableArray();
		}
	}
}
