/*
 * Holds a laid-out paragraph as an immutable list of lines with derived size, alignment, wrapping,
 * list data and paragraph spacing. Width is the largest XOffset plus Width over the lines and
 * height is the sum of line heights, both 0 when there are no lines. Layout code asks it for each
 * line's horizontal start and for spacing above and below. Spacing edits and trims return new
 * instances rather than mutating this one.
 */
#region

using System.Collections.Immutable;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Extensions;
using Dratanor.Library.Serializable;
using Dratanor.Library.Serializable.Typography;
using DoubleT = Dratanor.Library.Serializable.DoubleT;

#endregion

namespace Dratanor.Elements.Text.Results;

public sealed class TextFlowBlock
{
	public const double ListLevelIndentation = 35.43307;

	/// <summary>
	/// This params overload only reorders its arguments for the list-based factory.
	/// </summary>
	public static TextFlowBlock Create(TextWrapping textWrapping, TextAlignment textAlignment, TextRuler ruler, ListDefinition listDefinition, ListItemIndex listItemIndex, double paragraphSpacing, params ImmutableList<TextFlowLine> lines) => TextFlowBlock.Create(lines, textWrapping, textAlignment, ruler, listDefinition, listItemIndex, paragraphSpacing);

	public static TextFlowBlock Create(ImmutableList<TextFlowLine> lines, TextWrapping textWrapping, TextAlignment textAlignment, TextRuler ruler, ListDefinition listDefinition, ListItemIndex listItemIndex, double paragraphSpacing)
	{
		// Lines at (XOffset 5, Width 100) and (0, 90) give width 105; heights 12 and 14 give
		// height 26.
		double width = lines.Select(x => x.XOffset + (double)x.Width).DefaultIfEmpty(0.0).Max();
		double height = lines.Select(x => x.Height).DefaultIfEmpty(0.0).Sum();
		return new TextFlowBlock(lines, width, height, textWrapping, textAlignment, listDefinition, listItemIndex, paragraphSpacing);
	}

	private TextFlowBlock(ImmutableList<TextFlowLine> lines, double width, double height, TextWrapping textWrapping, TextAlignment textAlignment, ListDefinition? listDefinition, ListItemIndex listItemIndex, double paragraphSpacing)
	{
		this.Lines = lines;
		this.Width = width;
		this.Height = height;
		this.TextWrapping = textWrapping;
		this.TextAlignment = textAlignment;
		this.ListDefinition = listDefinition;
		this.ListItemIndex = listItemIndex;
		this.ParagraphSpacing = paragraphSpacing;
	}

	public double Height { get; }

	public bool IsEmpty => this.Lines.All(x => x.IsEmpty);

	public ImmutableList<TextFlowLine> Lines { get; }

	public ListDefinition? ListDefinition { get; }

	public ListItemIndex ListItemIndex { get; }

	public double ParagraphSpacing { get; }

	public TextAlignment TextAlignment { get; }

	public TextWrapping TextWrapping { get; }

	public double Width { get; }

	/// <summary>
	/// Fields are written in a fixed order before the lines. ListDefinition and ListItemIndex are
	/// not written. Spacing is added only when it is not close to zero, so a zero-spacing block
	/// hashes as if the field did not exist.
	/// </summary>
	public void BuildHash(ArtifactHashBuilder builder)
	{
		builder.Write(this.Width);
		builder.Write(this.Height);
		builder.Write(this.TextAlignment);
		builder.Write(this.TextWrapping);
		foreach (TextFlowLine line in this.Lines)
		{
			line.BuildHash(builder);
		}
		if (!this.ParagraphSpacing.IsCloseTo(0.0))
		{
			builder.Write(this.ParagraphSpacing);
		}
	}

	/// <summary>
	/// Paragraph spacing counts only below the block, added to the last line's bottom spacing; with
	/// no lines it is the paragraph spacing alone.
	/// </summary>
	public double CalculateBottomSpacing()
	{
		double lastLineBottomSpacing = (this.Lines.IsEmpty ? 0.0 : this.Lines.Last().BottomSpacing());
		return (double)this.ParagraphSpacing + lastLineBottomSpacing;
	}

	/// <summary>
	/// Only the first line's top spacing is used; paragraph spacing is not added above the block.
	/// </summary>
	public double CalculateTopSpacing()
	{
		if (!this.Lines.IsEmpty)
		{
			return this.Lines.First().TopSpacing();
		}
		return 0.0;
	}

	/// <summary>
	/// With available 200, line width 100 and XOffset 20, Right gives 100 and Center gives (200 -
	/// 100 + 20) / 2 = 60. Left and any other alignment use the line's own XOffset.
	/// </summary>
	public double GetLineStartingPoint(TextFlowLine line, double availableWidth)
	{
		double startingPoint;
		switch (this.TextAlignment)
		{
			case TextAlignment.Right:
				startingPoint = availableWidth - line.Width;
				break;
			case TextAlignment.Center:
				startingPoint = (availableWidth - line.Width + (double)line.XOffset) / 2.0;
				break;
			default:
				startingPoint = line.XOffset;
				break;
		}
		return startingPoint;
	}

	/// <summary>
	/// Width and height are copied unchanged because paragraph spacing is not part of either.
	/// </summary>
	public TextFlowBlock WithParagraphSpacing(double paragraphSpacing) => new TextFlowBlock(this.Lines, this.Width, this.Height, this.TextWrapping, this.TextAlignment, this.ListDefinition, this.ListItemIndex, paragraphSpacing);

	/// <summary>
	/// Only the last line is trimmed. Height is recomputed from the new lines, while width is kept
	/// because trimming spacing does not change horizontal extent.
	/// </summary>
	public TextFlowBlock TrimBottomSpacing()
	{
		if (this.Lines.IsEmpty)
		{
			return this;
		}
		int lastIndex = this.Lines.Count - 1;
		ImmutableList<TextFlowLine> trimmedLines = this.Lines.SetItem(lastIndex, this.Lines[lastIndex].TrimBottomSpacing());
		double height = trimmedLines.Select(x => x.Height).DefaultIfEmpty(0.0).Sum();
		return new TextFlowBlock(trimmedLines, this.Width, height, this.TextWrapping, this.TextAlignment, this.ListDefinition, this.ListItemIndex, this.ParagraphSpacing);
	}

	/// <summary>
	/// Mirrors TrimBottomSpacing for the first line, recomputing height and keeping width.
	/// </summary>
	public TextFlowBlock TrimTopSpacing()
	{
		if (this.Lines.IsEmpty)
		{
			return this;
		}
		ImmutableList<TextFlowLine> trimmedLines = this.Lines.SetItem(0, this.Lines[0].TrimTopSpacing());
		double height = trimmedLines.Select(x => x.Height).DefaultIfEmpty(0.0).Sum();
		return new TextFlowBlock(trimmedLines, this.Width, height, this.TextWrapping, this.TextAlignment, this.ListDefinition, this.ListItemIndex, this.ParagraphSpacing);
	}
}
