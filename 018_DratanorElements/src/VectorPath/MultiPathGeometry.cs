/*
 * Like MultiPathData, but each layer holds an already parsed PathGeometry. Children and size are
 * stored as given.
 */
using System.Collections.Immutable;
using Dratanor.Library.Geometry;

namespace Dratanor.Elements.VectorPath;

public sealed class MultiPathGeometry : IPathGeometry
{
    public MultiPathGeometry(ImmutableArray<MultiPathGeometryItem> children, Size size)
    {
        Children = children;
        Size = size;
    }

    public ImmutableArray<MultiPathGeometryItem> Children { get; }

    public Size Size { get; }
}
