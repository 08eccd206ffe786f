/*
 * Describes a run of categories and dimensions by inclusive start and end indices.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed record CategoryStreak(
    int StartCategoryIndex,
    int EndCategoryIndex,
    int StartDimensionIndex,
    int EndDimensionIndex,
    bool IsEnabled)
{
    /// <summary>
    /// Both ends count, so indices 2 to 4 give 3.
    /// </summary>
    public int CategoryCount => this.EndCategoryIndex - this.StartCategoryIndex + 1;

    public int DimensionSpanCount => this.EndDimensionIndex - this.StartDimensionIndex + 1;
}
