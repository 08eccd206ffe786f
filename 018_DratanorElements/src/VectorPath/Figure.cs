/*
 * A single subpath: closed and filled flags plus an ordered list of segments, stored as given
 * without validation. Create is a params shorthand for the constructor.
 */
using System.Collections.Immutable;

namespace Dratanor.Elements.VectorPath;

public class Figure
{
    public Figure(bool isClosed, bool isFilled, ImmutableArray<ISegment> segments)
    {
        IsClosed = isClosed;
        IsFilled = isFilled;
        Segments = segments;
    }

    public bool IsClosed { get; }

    public bool IsFilled { get; }

    public ImmutableArray<ISegment> Segments { get; }

    public static Figure Create(bool isClosed, bool isFilled, params ImmutableArray<ISegment> segments)
    {
        return new Figure(isClosed, isFilled, segments);
    }
}
