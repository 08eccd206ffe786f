/*
 * Immutable record for the outcome of laying out text: the flowed blocks, their overall width and
 * height, and a start offset. Create sets the offset to zero, and Deconstruct unpacks all four
 * values in constructor order.
 */
using System.Collections.Immutable;

namespace Dratanor.Elements.Text.Results;

public sealed record TextRenderResult
{
  public TextRenderResult(double startOffset, ImmutableArray<TextFlowBlock> Blocks, double Width, double Height)
  {
    this.startOffset = startOffset;
    this.Blocks = Blocks;
    this.Width = Width;
    this.Height = Height;
  }

  public double startOffset { get; init; }
  public ImmutableArray<TextFlowBlock> Blocks { get; init; }
  public double Width { get; init; }
  public double Height { get; init; }

  public static TextRenderResult Create(double width, double height, params ImmutableArray<TextFlowBlock> blocks)
  {
    return new(0, blocks, width, height);
  }

  public void Deconstruct(out double startOffset, out ImmutableArray<TextFlowBlock> Blocks, out double Width, out double Height)
  {
    startOffset = this.startOffset;
    Blocks = this.Blocks;
    Width = this.Width;
    Height = this.Height;
  }
}
