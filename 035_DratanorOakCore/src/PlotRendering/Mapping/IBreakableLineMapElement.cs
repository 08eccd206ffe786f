/*
 * A collidable line element with an orientation and a list of line segments. WithSegments returns
 * an element holding the given segments, so segment changes go through the returned element rather
 * than a setter.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Elements.VectorPath;
using Dratanor.Foundation;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Enums;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public interface IBreakableLineMapElement : ICollidablePlotElement
{
    Orientation Orientation { get; }

    FunctionalList<LineSegment> Segments { get; }

    IBreakableLineMapElement WithSegments(FunctionalList<LineSegment> segments);
}
