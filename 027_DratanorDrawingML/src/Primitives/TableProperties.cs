using System;
using System.Xml.Linq;

namespace Dratanor.DrawingML.Primitives
{
	/// <summary>Represents the table properties tag in a Drawing ML document.</summary>
	/// <remarks>See https://msdn.microsoft.com/en-us/library/documentformat.openxml.drawing.tableproperties.aspx for relevant documentation.</remarks>
	public sealed class TableProperties
	{
		private static readonly XName s_name = XName.Get("tblPr", "http://schemas.openxmlformats.org/drawingml/2006/main");

		/// <summary>
		/// Only the name is checked; nothing from the element is kept.
		/// </summary>
		public static TableProperties Read(XElement table)
		{
			if (table.Name != s_name)
			{
				throw new ArgumentException("Can only parse table XElement types.");
			}

			return new TableProperties();
		}
	}
}
