/*
 * Describes formatted text as an immutable tree. A ComplexText holds paragraphs, each paragraph
 * holds lines, and each line holds segments carrying the text and its character formatting. Every
 * level copies its params array into an ImmutableArray, so later changes to the caller's array do
 * not reach it. Nothing is validated, and calling a constructor with no items gives an empty
 * collection.
 */
using System.Collections.Immutable;

namespace Dratanor.Office.Augmentation
{
	/// <summary>
	/// Formatted text to write into a shape: paragraphs of lines of styled segments.
	/// </summary>
	public sealed class ComplexText
	{
		public ComplexText(params Paragraph[] paragraphs) => Paragraphs = paragraphs.ToImmutableArray();

		public ImmutableArray<Paragraph> Paragraphs { get; }

		public sealed class Paragraph
		{
			/// <summary>
			/// The paragraph-level settings apply to all of its lines. IndentLevel and
			/// BulletIndentSize are stored as given, without any range check.
			/// </summary>
			public Paragraph(ParagraphAlignment alignment, BulletStyle bulletStyle, int indentLevel, bool wordWrap,
				float bulletIndentSize, params Line[] lines)
			{
				Alignment = alignment;
				BulletStyle = bulletStyle;
				IndentLevel = indentLevel;
				WordWrap = wordWrap;
				BulletIndentSize = bulletIndentSize;
				Lines = lines.ToImmutableArray();
			}

			public ParagraphAlignment Alignment { get; }
			public BulletStyle BulletStyle { get; }
			public int IndentLevel { get; }
			public bool WordWrap { get; }
			public float BulletIndentSize { get; }
			public ImmutableArray<Line> Lines { get; }
		}

		public sealed class Line
		{
			public Line(params Segment[] segments) => Segments = segments.ToImmutableArray();

			public ImmutableArray<Segment> Segments { get; }
		}

		public sealed class Segment
		{
			/// <summary>
			/// Formatting is held only at this level, so each run of differently styled text needs
			/// its own segment.
			/// </summary>
			public Segment(string text, bool bold, SolidColorBrush fill, bool italic, string fontName, float fontSize,
				bool strikeThrough, bool underline, float baselineOffset)
			{
				Text = text;
				Bold = bold;
				Fill = fill;
				Italic = italic;
				FontName = fontName;
				FontSize = fontSize;
				StrikeThrough = strikeThrough;
				Underline = underline;
				BaselineOffset = baselineOffset;
			}

			public string Text { get; }
			public bool Bold { get; }
			public SolidColorBrush Fill { get; }
			public bool Italic { get; }
			public string FontName { get; }
			public float FontSize { get; }
			public bool StrikeThrough { get; }
			public bool Underline { get; }
			public float BaselineOffset { get; }
		}
	}
}
