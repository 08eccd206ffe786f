/*
 * Reads a graphicData element by requiring exactly one tbl child, so only table content is parsed.
 * A graphicData with no tbl, or with more than one, throws instead of producing an empty
 * GraphicData.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace Dratanor.DrawingML.Primitives
{
	/// <summary>Represents the graphic data tag in a Drawing ML document.</summary>
	/// <remarks>See https://msdn.microsoft.com/en-us/library/documentformat.openxml.drawing.graphicdata.aspx for relevant documentation.</remarks>
	public sealed class GraphicData
	{
		private static readonly XName s_name = XName.Get("graphicData", "http://schemas.openxmlformats.org/drawingml/2006/main");
		private static readonly XName s_table = XName.Get("tbl", "http://schemas.openxmlformats.org/drawingml/2006/main");

		public static GraphicData Read(XElement graphicData)
		{
			if (graphicData.Name != s_name)
			{
				throw new ArgumentException("Can only parse graphicData XElement types.");
			}

			return new GraphicData(ReadTable(graphicData));
		}

		public GraphicData(Table table)
		{
			// Null is rejected, so Table is non-null on every instance.
			this.Table = table ?? throw new ArgumentNullException(nameof(table));
		}

		public Table Table { get; }

		private static Table ReadTable(XElement graphicData)
		{
			var tables = graphicData.Elements(s_table);
			// Only tbl children are counted; any other child element is ignored.
			if (tables.Count() != 1)
			{
				throw new ArgumentException("There must be at exactly 1 table tag per graphicData.");
			}
			return Table.Read(tables.First());
		}
	}
}
