/*
 * Reads a p element into the ordered list of its runs. Each run is parsed by Run.Read.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Xml.Linq;

namespace Dratanor.DrawingML.Primitives
{
	/// <summary>Represents the paragraph tag in a Drawing ML document.</summary>
	/// <remarks>See https://msdn.microsoft.com/en-us/library/documentformat.openxml.drawing.paragraph.aspx for relevant documentation.</remarks>
	public sealed class Paragraph
	{
		private static readonly XName s_name = XName.Get("p", "http://schemas.openxmlformats.org/drawingml/2006/main");
		private static readonly XName s_run = XName.Get("r", "http://schemas.openxmlformats.org/drawingml/2006/main");

		public static Paragraph Read(XElement paragraph)
		{
			if (paragraph.Name != s_name)
			{
				throw new ArgumentException("Can only parse paragraph XElement types.");
			}

			return new Paragraph(ReadRuns(paragraph));
		}

		public Paragraph(ImmutableArray<Run> runs)
		{
			Runs = runs;
		}

		public ImmutableArray<Run> Runs { get; }

		private static ImmutableArray<Run> ReadRuns(XElement paragraph)
		{
			// Only r children are read, in document order, and any other child element is skipped.
			// A paragraph with no runs gives an empty array rather than a default one. One
			// malformed run throws for the whole paragraph.
			return paragraph.Elements(s_run)
				.Select(x => Run.Read(x))
				.ToImmutableArray();
		}
	}
}
