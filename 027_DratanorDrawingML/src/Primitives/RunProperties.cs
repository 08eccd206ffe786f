using System;
using System.Xml.Linq;

namespace Dratanor.DrawingML.Primitives
{
	/// <summary>Represents the run properties tag in a Drawing ML document.</summary>
	/// <remarks>See https://msdn.microsoft.com/en-us/library/documentformat.openxml.drawing.runproperties.aspx for relevant documentation.</remarks>
	public sealed class RunProperties
	{
		private static readonly XName s_name = XName.Get("rPr", "http://schemas.openxmlformats.org/drawingml/2006/main");

		/// <summary>
		/// Only the name is checked; no attributes or children are kept.
		/// </summary>
		public static RunProperties Read(XElement runProperties)
		{
			if (runProperties.Name != s_name)
			{
				throw new ArgumentException("Can only parse rPr XElement types.");
			}

			return new RunProperties();
		}
	}
}
