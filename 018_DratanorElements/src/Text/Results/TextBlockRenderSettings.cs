/*
 * Immutable record that bundles the space a text block may use with the trimming mode to apply;
 * Deconstruct unpacks both values positionally.
 */
using Dratanor.Library.Geometry;
using Dratanor.Elements.Primitives;

namespace Dratanor.Elements.Text.Results;

public sealed record TextBlockRenderSettings
{
  public TextBlockRenderSettings(Size AvailableSize, TextTrimming TextTrimming)
  {
    this.AvailableSize = AvailableSize;
    this.TextTrimming = TextTrimming;
  }

  public Size AvailableSize { get; init; }
  public TextTrimming TextTrimming { get; init; }

  public void Deconstruct(out Size AvailableSize, out TextTrimming TextTrimming)
  {
    AvailableSize = this.AvailableSize;
    TextTrimming = this.TextTrimming;
  }
}
