/*
 * Turns a whole XDocument into a Graphic tree. It checks the document and takes its graphic root
 * element in the DrawingML main namespace. It then hands that element to Graphic.Read, which
 * descends through graphicData, tbl, tr, tc, txBody, p and r in turn.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Dratanor.DrawingML.Primitives;

namespace Dratanor.DrawingML
{
	/// <summary>Parser for DrawingML.</summary>
	/// <remarks>See https://msdn.microsoft.com/en-us/library/documentformat.openxml.drawing.aspx for relevant documentation.</remarks>
	public static class DrawingMLParser
	{
		private static readonly XName s_graphic;
		private static readonly XNamespace s_namespace;

		/// <summary>
		/// s_namespace is assigned first because s_graphic is built from its NamespaceName.
		/// </summary>
		static DrawingMLParser()
		{
			s_namespace = XNamespace.Get("http://schemas.openxmlformats.org/drawingml/2006/main");
			s_graphic = XName.Get("graphic", s_namespace.NamespaceName);
		}

		public static Graphic ReadDrawingML(XDocument document)
		{
			if (document == null)
			{
				throw new ArgumentNullException(nameof(document));
			}

			// Get the root element to begin the search.
			XElement[] graphic = document.Elements(s_graphic).ToArray();
			if (graphic.Length > 1)
			{
				throw new InvalidOperationException("Multiple graphics unspported");
			}
			// XDocument.Elements lists only the document's top-level element. A root with any
			// other name or namespace therefore gives zero matches and ends here.
			if (graphic.Length == 0)
			{
				throw new InvalidOperationException("Must have at least one graphic");
			}

			return Graphic.Read(graphic[0]);
		}
	}
}
