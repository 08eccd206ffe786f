/*
 * Reads one gridCol element into its integer width, taken from the unqualified w attribute.
 */
using System;
using System.Xml.Linq;

namespace Dratanor.DrawingML.Primitives
{
	/// <summary>Represents the grid column tag in a Drawing ML document.</summary>
	/// <remarks>See https://msdn.microsoft.com/en-us/library/documentformat.openxml.drawing.gridcolumn.aspx for relevant documentation.</remarks>
	public sealed class GridColumn
	{
		private static readonly XName s_name = XName.Get("gridCol", "http://schemas.openxmlformats.org/drawingml/2006/main");
		private static readonly XName s_width = XName.Get("w");

		public static GridColumn Read(XElement gridColumn)
		{
			if (gridColumn.Name != s_name)
			{
				throw new ArgumentException("Can only parse gridColumn XElement types.");
			}

			return new GridColumn(ReadWidth(gridColumn));
		}

		public GridColumn(int width)
		{
			this.Width = width;
		}

		public int Width { get; }

		private static int ReadWidth(XElement gridColumn)
		{
			// The w attribute is required here, with no null check. A value such as w="914400"
			// gives 914400, while a non-integer or out-of-range value makes int.Parse throw.
			return int.Parse(gridColumn.Attribute(s_width).Value);
		}
	}
}
