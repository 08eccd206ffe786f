using System;
using System.Xml.Linq;

namespace Dratanor.DrawingML.Primitives
{
	/// <summary>Represents the Body Properties tag in a Drawing ML document.</summary>
	/// <remarks>See https://msdn.microsoft.com/en-us/library/documentformat.openxml.drawing.bodyproperties.aspx for relevant documentation.</remarks>
	public sealed class BodyProperties
	{
		private static readonly XName s_name = XName.Get("bodyPr", "http://schemas.openxmlformats.org/drawingml/2006/main");

		/// <summary>
		/// The element carries no data that is kept; only its name is checked. A wrong name throws
		/// ArgumentException.
		/// </summary>
		public static BodyProperties Read(XElement table)
		{
			if (table.Name != s_name)
			{
				throw new ArgumentException("Can only parse bodyPr XElement types.");
			}

			return new BodyProperties();
		}
	}
}
