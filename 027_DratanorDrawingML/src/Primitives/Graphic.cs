/*
 * Wraps the graphic element, whose required content is one graphicData child. Read checks the
 * element name, finds that child and delegates to GraphicData.Read. The constructor rejects null,
 * so every constructed Graphic holds data.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace Dratanor.DrawingML.Primitives
{
	/// <summary>Represents the graphic tag in a Drawing ML document.</summary>
	/// <remarks>See https://msdn.microsoft.com/en-us/library/documentformat.openxml.drawing.graphic.aspx for relevant documentation.</remarks>
	public sealed class Graphic
	{
		private static readonly XName s_graphicData = XName.Get("graphicData", "http://schemas.openxmlformats.org/drawingml/2006/main");
		private static readonly XName s_name = XName.Get("graphic", "http://schemas.openxmlformats.org/drawingml/2006/main");

		public static Graphic Read(XElement graphic)
		{
			if (graphic.Name != s_name)
			{
				throw new ArgumentException("Can only parse graphic XElement types.");
			}

			return new Graphic(ReadGraphicData(graphic));
		}

		public Graphic(GraphicData graphicData)
		{
			this.GraphicData = graphicData ?? throw new ArgumentNullException(nameof(graphicData));
		}

		public GraphicData GraphicData { get; }

		private static GraphicData ReadGraphicData(XElement graphic)
		{
			var graphicDatas = graphic.Elements(s_graphicData);
			// Count walks the matching children and First walks them again. Zero or several
			// graphicData children throw ArgumentException, while the parser above reports root
			// problems with InvalidOperationException.
			if (graphicDatas.Count() != 1)
			{
				throw new ArgumentException("There must be at exactly 1 graphicData tag per graphic.");
			}
			return GraphicData.Read(graphicDatas.First());
		}
	}
}
