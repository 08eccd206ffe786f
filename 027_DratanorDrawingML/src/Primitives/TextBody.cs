/*
 * Reads a txBody element into its ordered paragraphs. Each paragraph is parsed by Paragraph.Read
 * and, through it, into runs.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Xml.Linq;

namespace Dratanor.DrawingML.Primitives
{
	/// <summary>Represents the text body tag in a Drawing ML document.</summary>
	/// <remarks>See https://msdn.microsoft.com/en-us/library/documentformat.openxml.drawing.textbody.aspx for relevant documentation.</remarks>
	public sealed class TextBody
	{
		private static readonly XName s_name = XName.Get("txBody", "http://schemas.openxmlformats.org/drawingml/2006/main");
		private static readonly XName s_paragraph = XName.Get("p", "http://schemas.openxmlformats.org/drawingml/2006/main");

		public static TextBody Read(XElement textBody)
		{
			if (textBody.Name != s_name)
			{
				throw new ArgumentException("Can only parse textBody XElement types.");
			}

			return new TextBody(ReadParagraphs(textBody));
		}

		public TextBody(ImmutableArray<Paragraph> paragraphs)
		{
			this.Paragraphs = paragraphs;
		}

		public ImmutableArray<Paragraph> Paragraphs { get; }

		private static ImmutableArray<Paragraph> ReadParagraphs(XElement textBody)
		{
			// Only p children are read, in document order, and any other child element is skipped.
			// A body with no paragraphs gives an empty array. One malformed run anywhere throws
			// for the whole body.
			return textBody.Elements(s_paragraph)
				.Select(x => Paragraph.Read(x))
				.ToImmutableArray();
		}
	}
}
