/*
 * Path segment reduced to its start and end points.
 */
using Dratanor.Library.Geometry;

namespace Dratanor.Elements.VectorPath
{
    public interface ISegment
    {
        Point EndPoint { get; }
        Point StartPoint { get; }
    }
}
