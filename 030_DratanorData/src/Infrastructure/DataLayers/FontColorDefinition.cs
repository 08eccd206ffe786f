/*
 * Immutable record carrying one foreground color index, behind IFontColorDefinition, with a
 * one-value constructor and deconstructor.
 */
using Dratanor.Elements;

namespace Dratanor.Data.Infrastructure.DataLayers;

public sealed record FontColorDefinition : IFontColorDefinition
{
    public FontColorDefinition(int ForegroundColorIndex)
    {
        this.ForegroundColorIndex = ForegroundColorIndex;
    }

    public int ForegroundColorIndex { get; init; }

    /// <summary>
    /// Enables positional deconstruction back to the index.
    /// </summary>
    public void Deconstruct(out int ForegroundColorIndex)
    {
        ForegroundColorIndex = this.ForegroundColorIndex;
    }
}
