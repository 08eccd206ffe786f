/*
 * Immutable selection of several whole series by key; because the constructor is private, Create,
 * which takes the keys as params, is the only way to build one.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.SelectionSystem;

public class MultiSeriesSelection : ISeriesSelection
{
    public static MultiSeriesSelection Create(params ImmutableArray<SeriesKey> selections)
    {
        return new MultiSeriesSelection(selections);
    }

    private MultiSeriesSelection(ImmutableArray<SeriesKey> selections)
    {
        Selections = selections;
    }

    public ImmutableArray<SeriesKey> Selections { get; }
}
