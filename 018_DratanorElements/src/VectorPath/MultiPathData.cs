/*
 * Pairs an ordered list of styled path-string layers with an overall size; both are stored as
 * given.
 */
using System.Collections.Immutable;
using Dratanor.Library.Geometry;

namespace Dratanor.Elements.VectorPath;

public sealed class MultiPathData : IPathGeometry
{
    public MultiPathData(ImmutableArray<MultiPathDataItem> children, Size size)
    {
        Children = children;
        Size = size;
    }

    public ImmutableArray<MultiPathDataItem> Children { get; }

    public Size Size { get; }
}
