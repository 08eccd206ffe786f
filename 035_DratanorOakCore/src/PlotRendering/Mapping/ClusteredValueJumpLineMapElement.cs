/*
 * Represents a value jump line for clustered charts, built from arrange data with a precomputed
 * bounding box. Create derives the plateau endpoints for the given orientation. It stores that
 * orientation as AuxiliaryOrientation and its opposite as Orientation. Segments are built on first
 * access through ValueJumpModule and cached, and WithSegments returns a copy carrying replacement
 * segments, which Render then draws.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Elements;
using Dratanor.Elements.VectorPath;
using Dratanor.Library.Geometry;
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.PlotRendering.Modules;
using System.Collections.Immutable;
using Dratanor.Oak.Core.Enums;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public sealed class ClusteredValueJumpLineMapElement : IBreakableLineMapElement, IRenderableMapElement, IValueJumpLineMapElement
{
    private double _plateau { get; }
    private ImmutableArray<Rectangle>? _primitives;
    private FunctionalList<LineSegment>? _segments;
    public static ClusteredValueJumpLineMapElement Create(ValueJumpArrangeData data, Rectangle boundingBox, Orientation orientation)
    {
        (Point plateauStart, Point plateauEnd) = data.GetPlateauStartAndEnd(orientation);

        // Argument order matters here: the caller's orientation fills the auxiliaryOrientation
        // slot and its opposite fills the orientation slot. Segments start as null so they are
        // built lazily.
        return new ClusteredValueJumpLineMapElement(
            data.Auxiliary,
            Validation.ValidateArgument(boundingBox),
            Validation.ValidateArgument(data.Start, nameof(data.Start)),
            Validation.ValidateArgument(data.End, nameof(data.End)),
            data.Plateau,
            plateauStart,
            plateauEnd,
            orientation,
            orientation.Opposite(),
            null);
    }
    private ClusteredValueJumpLineMapElement(IValueJumpAuxiliary auxiliary, Rectangle bounds, Point start, Point end, double plateau, Point plateauStart, Point plateauEnd, Orientation auxiliaryOrientation, Orientation orientation, FunctionalList<LineSegment>? lineSegments)
    {
        Auxiliary = auxiliary;
        Bounds = bounds;
        Start = start;
        End = end;
        _plateau = plateau;
        PlateauStart = plateauStart;
        PlateauEnd = plateauEnd;
        AuxiliaryOrientation = auxiliaryOrientation;
        Orientation = orientation;
        _segments = lineSegments;
    }
    public Orientation AuxiliaryOrientation { get; }
    public IValueJumpAuxiliary Auxiliary { get; }
    public Rectangle BoundingBox => Bounds;

    public IEnumerable<Rectangle> Primitives => [Bounds];
    public Rectangle Bounds { get; }
    public Point End { get; }
    public Orientation Orientation { get; }
    public Point PlateauEnd { get; }
    public Point PlateauStart { get; }
    public Point Start { get; }

    /// <summary>
    /// Built once from this element on first read and then reused; an instance made by WithSegments
    /// returns the supplied list instead.
    /// </summary>
    public FunctionalList<LineSegment> Segments
    {
        get
        {
            if (_segments is null)
                _segments = ValueJumpModule.CreateSegments(this);
            return _segments;
        }
    }

    public bool IsSame(ICollidablePlotElement other) => other == this;
    /// <summary>
    /// Reading Segments here creates them if none were supplied. Drawing uses the auxiliary's
    /// thickness, color and z-order, along with AuxiliaryOrientation.
    /// </summary>
    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds) => ValueJumpModule.RenderValueJumpLine(Segments, Start, End, offset, _plateau, Auxiliary.LineThickness, Auxiliary.LineColor, Auxiliary.ZOrder, AuxiliaryOrientation);

    /// <summary>
    /// Copies every other field unchanged and leaves this instance as it is.
    /// </summary>
    public IBreakableLineMapElement WithSegments(FunctionalList<LineSegment> segments) => new ClusteredValueJumpLineMapElement(Auxiliary, Bounds, Start, End, _plateau, PlateauStart, PlateauEnd, AuxiliaryOrientation, Orientation, segments);
}
