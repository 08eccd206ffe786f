/*
 * Immutable selection of several series segments, each pairing a series with a category; Create
 * passes its params array unchanged to the public constructor.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.SelectionSystem;

public sealed class CompositeSeriesSelection : ISeriesSelection
{
    public static CompositeSeriesSelection Create(params ImmutableArray<SeriesSegmentSelection> selections)
    {
        return new CompositeSeriesSelection(selections);
    }

    public CompositeSeriesSelection(ImmutableArray<SeriesSegmentSelection> selections)
    {
        Selections = selections;
    }

    public ImmutableArray<SeriesSegmentSelection> Selections { get; }
}
