/*
 * Holds a value-jump line as two leg segments that run from Start and End toward a plateau
 * coordinate. The only way to build one is Create, which derives the plateau endpoints from the
 * arrange data and builds the default legs. WithSegments returns a new instance carrying
 * replacement segments, and Render draws whatever segments the instance holds. Primitives are
 * computed on first read and cached for that instance.
 */
using Dratanor.Elements.Primitives;
using System.Collections.Immutable;

using Dratanor.Elements;
using Dratanor.Elements.VectorPath;
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.PlotRendering.Modules;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// Map element for a value-jump line, threaded through the plate's auxiliary-element chain
/// rather than pre-rendered.
/// </summary>
public sealed class StackedValueJumpLineMapElement : IBreakableLineMapElement, IRenderableMapElement, IValueJumpLineMapElement
{
    /// <summary>
    /// Null until Primitives is first read. Each new instance starts empty, so a copy made by
    /// WithSegments computes its own primitives.
    /// </summary>
    private ImmutableArray<Rectangle>? _primitives;
    /// <summary>
    /// Not readonly because the Segments getter can replace an empty list in place.
    /// </summary>
    private FunctionalList<LineSegment> _segments;

    public static StackedValueJumpLineMapElement Create(ValueJumpArrangeData data,
                                                        Rectangle boundingBox,
                                                        Orientation orientation)
    {
        // The plateau endpoints are stored for callers, but the default legs below are built from
        // Plateau alone.
        var (plateauStart, plateauEnd) = data.GetPlateauStartAndEnd(orientation);
        // The orientation given to Create becomes AuxiliaryOrientation, and its opposite becomes
        // Orientation, which is the orientation of the legs.
        return new StackedValueJumpLineMapElement(data.Auxiliary,
                                                  boundingBox.ValidateArgument(),
                                                  data.Start.ValidateArgument(nameof(data.Start)),
                                                  data.End.ValidateArgument(nameof(data.End)),
                                                  data.Plateau,
                                                  plateauStart,
                                                  plateauEnd,
                                                  orientation,
                                                  orientation.Opposite(),
                                                  CreateSegments(orientation, data.Start, data.End, data.Plateau));
    }

    private StackedValueJumpLineMapElement(IValueJumpAuxiliary auxiliary,
                                           Rectangle bounds,
                                           Point start,
                                           Point end,
                                           double plateau,
                                           Point plateauStart,
                                           Point plateauEnd,
                                           Orientation auxiliaryOrientation,
                                           Orientation legOrientation,
                                           FunctionalList<LineSegment> lineSegments)
    {
        AuxiliaryOrientation = auxiliaryOrientation;
        Orientation = legOrientation;
        Auxiliary = auxiliary;
        // Bounds, Start and End go through ValidateArgument here as well, while the plateau values
        // are stored as given.
        Bounds = bounds.ValidateArgument();
        Start = start.ValidateArgument();
        End = end.ValidateArgument();
        PlateauStart = plateauStart;
        PlateauEnd = plateauEnd;
        Plateau = plateau;
        _segments = lineSegments;
        _primitives = null;
    }

    public Orientation AuxiliaryOrientation { get; }

    public IValueJumpAuxiliary Auxiliary { get; }

    public Rectangle BoundingBox => Bounds;

    public Rectangle Bounds { get; }

    public Point Start { get; }

    public Point End { get; }

    public Point PlateauEnd { get; }

    public Point PlateauStart { get; }

    public Orientation Orientation { get; }

    /// <summary>
    /// A single coordinate: a Y value when AuxiliaryOrientation is Horizontal, otherwise an X
    /// value.
    /// </summary>
    public double Plateau { get; }

    public FunctionalList<LineSegment> Segments
    {
        get
        {
            // This is a lazy fallback. On a null or empty list it rebuilds the segments through
            // ValueJumpModule and keeps the result in this instance.
            if (_segments is null || _segments.Length == 0)
                _segments = ValueJumpModule.CreateSegments(this);

            return _segments;
        }
    }

    public IEnumerable<Rectangle> Primitives => _primitives ??= this.CreatePrimitives();

    /// <summary>
    /// Reads GetSegments rather than Segments, so the lazy fallback never runs here and the stored
    /// list is drawn exactly as it is.
    /// </summary>
    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
      => ValueJumpModule.RenderValueJumpLine(GetSegments(),
                                             Start,
                                             End,
                                             offset,
                                             Plateau,
                                             Auxiliary.LineThickness,
                                             Auxiliary.LineColor,
                                             Auxiliary.ZOrder,
                                             AuxiliaryOrientation);

    public bool IsSame(ICollidablePlotElement other) => ReferenceEquals(other, this);

    /// <summary>
    /// Produces a copy rather than changing this one. Every other value is carried over unchanged.
    /// </summary>
    public IBreakableLineMapElement WithSegments(FunctionalList<LineSegment> segments)
    {
        // An empty list would leave nothing to draw, so the two default legs are recreated. This
        // passes the auxiliary orientation, as Create does.
        if (segments.Length == 0)
            segments = CreateSegments(AuxiliaryOrientation, Start, End, Plateau);

        return new StackedValueJumpLineMapElement(Auxiliary,
                                                  Bounds,
                                                  Start,
                                                  End,
                                                  Plateau,
                                                  PlateauStart,
                                                  PlateauEnd,
                                                  AuxiliaryOrientation,
                                                  Orientation,
                                                  segments);
    }

    /// <summary>
    /// Returns the stored list directly, with no fallback.
    /// </summary>
    public FunctionalList<LineSegment> GetSegments() => _segments;

    /// <summary>
    /// For example, with Horizontal orientation, start (10,50), end (30,70) and plateau 20, the
    /// legs are (10,50)→(10,20) and (30,20)→(30,70). The span along the plateau between them is not
    /// one of these segments, and Render is given Plateau separately.
    /// </summary>
    private static FunctionalList<LineSegment> CreateSegments(Orientation orientation, Point start, Point end, double plateau)
    {
        FunctionalList<LineSegment> segments = FunctionalList<LineSegment>.Empty;

        if (orientation == Orientation.Horizontal)
        {
            segments = segments.Add(new LineSegment(start, new Point(start.X, plateau)))
                               .Add(new LineSegment(new Point(end.X, plateau), end));
        }
        else
        {
            segments = segments.Add(new LineSegment(start, new Point(plateau, start.Y)))
                               .Add(new LineSegment(new Point(plateau, end.Y), end));
        }

        return segments;
    }
}
