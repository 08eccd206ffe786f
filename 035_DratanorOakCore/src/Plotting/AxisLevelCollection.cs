/*
 * Holds a set of axis levels that never changes once built. Add returns a new collection and
 * leaves the old one as it was. Duplicate levels collapse into one entry.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Plotting;

public sealed class AxisLevelCollection : IEnumerable<IAxisLevel>
{
    private readonly ImmutableHashSet<IAxisLevel> _levels;

    /// <summary>
    /// Each access builds a new empty instance rather than reusing a cached one.
    /// </summary>
    public static AxisLevelCollection Empty => new([]);

    public static AxisLevelCollection Create(IEnumerable<IAxisLevel> elements)
    {
        // The spread copies the elements into an ImmutableHashSet, so repeated levels are kept
        // once under the set's equality.
        return new AxisLevelCollection([.. elements]);
    }

    public static AxisLevelCollection Create(params ImmutableHashSet<IAxisLevel> elements)
    {
        return new AxisLevelCollection(elements);
    }

    private AxisLevelCollection(ImmutableHashSet<IAxisLevel> levels)
    {
        _levels = levels;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public AxisLevelCollection Add(IAxisLevel level)
    {
        // If the level is already present, the new collection holds the same levels as this one.
        return new AxisLevelCollection(_levels.Add(level));
    }

    public IEnumerator<IAxisLevel> GetEnumerator()
    {
        return _levels.GetEnumerator();
    }

    public bool Has(IAxisLevel level)
    {
        return _levels.Contains(level);
    }
}
