/*
 * Wraps an immutable array of category streaks as a single value.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class PlotVectorCategoryStreaks(ImmutableArray<CategoryStreak> categoryStreaks)
{
    public ImmutableArray<CategoryStreak> CategoryStreaks { get; } = categoryStreaks;
}
