using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Rendering;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// The container element emitted once per radar plot. It carries the ordered
/// <see cref="Runs"/>, the plot rotation, the zero line, the value gridlines, the clipping
/// outline and the web lines, all drawn beneath the later-sibling series lines, markers and
/// data labels.
/// </summary>
public sealed class RadarPlotGizmoMapElement : IRenderableMapElement, ICollidablePlotElement
{
    /// <summary>
    /// Stored as given; the box is not derived from the runs or the ring elements.
    /// </summary>
    private readonly Rectangle _bounds;
    private readonly int _zOrder;

    /// <summary>Creates the family container element.</summary>
    /// <param name="bounds">The rect the family painted within.</param>
    /// <param name="zOrder">The gizmo Z-order.</param>
    /// <param name="runs">The ordered backing fill/line runs.</param>
    /// <param name="rotation">The resolved plot rotation.</param>
    /// <param name="zeroLine">The zero line ring, or <c>null</c> to omit.</param>
    /// <param name="valueLines">The value-line ribbons, back-to-front.</param>
    /// <param name="clippingLine">The clipping outline, or <c>null</c> to omit.</param>
    /// <param name="webLines">The web lines, back-to-front.</param>
    public RadarPlotGizmoMapElement(
        Rectangle bounds,
        int zOrder,
        ImmutableArray<RadarGizmoRun> runs,
        RadarRotationTarget rotation,
        RadarWebGizmoMapElement? zeroLine = null,
        ImmutableArray<RadarWebGizmoMapElement> valueLines = default,
        RadarWebGizmoMapElement? clippingLine = null,
        ImmutableArray<RadarWebGizmoMapElement> webLines = default)
    {
        _bounds = bounds;
        _zOrder = zOrder;
        Runs = runs;
        Rotation = rotation;
        ZeroLine = zeroLine;
        // A default array would throw when enumerated, so both ribbon lists are stored as empty
        // instead of default.
        ValueLines = valueLines.IsDefault
            ? ImmutableArray<RadarWebGizmoMapElement>.Empty
            : valueLines;
        ClippingLine = clippingLine;
        WebLines = webLines.IsDefault
            ? ImmutableArray<RadarWebGizmoMapElement>.Empty
            : webLines;
    }

    /// <summary>
    /// The rect the family painted within.
    /// </summary>
    public Rectangle BoundingBox
    {
        get { return _bounds; }
    }

    public Rectangle Bounds
    {
        get { return BoundingBox; }
    }

    /// <summary>
    /// The ordered backing fill/line runs.
    /// </summary>
    public ImmutableArray<RadarGizmoRun> Runs { get; }

    /// <summary>
    /// The resolved plot rotation.
    /// </summary>
    public RadarRotationTarget Rotation { get; }

    /// <summary>
    /// The zero line ring, when it exists; otherwise <c>null</c>.
    /// </summary>
    public RadarWebGizmoMapElement? ZeroLine { get; }

    /// <summary>
    /// The value-line ribbons, back-to-front; empty when there are none.
    /// </summary>
    public ImmutableArray<RadarWebGizmoMapElement> ValueLines { get; }

    /// <summary>
    /// The clipping outline, when it exists; otherwise <c>null</c>.
    /// </summary>
    public RadarWebGizmoMapElement? ClippingLine { get; }

    /// <summary>
    /// The web-line ribbons, back-to-front; empty when there are none.
    /// </summary>
    public ImmutableArray<RadarWebGizmoMapElement> WebLines { get; }

    /// <summary>
    /// The reference ribbons: the zero line, the value lines, and the clipping outline.
    /// </summary>
    public IEnumerable<RadarWebGizmoMapElement> ReferenceLines
    {
        // The order here is zero line, value lines, clipping outline, which differs from Render's
        // order of value lines before the zero line.
        get
        {
            if (ZeroLine != null)
                yield return ZeroLine;
            foreach (var line in ValueLines)
                yield return line;
            if (ClippingLine != null)
                yield return ClippingLine;
        }
    }

    public int ZOrder
    {
        get { return _zOrder; }
    }

    public IEnumerable<Rectangle> Primitives
    {
        get { yield return _bounds; }
    }

    public bool IsSame(ICollidablePlotElement other)
    {
        return ReferenceEquals(other, this);
    }

    /// <summary>
    /// Artifacts are yielded in paint order, so each later group draws over the earlier ones:
    /// rotation marker, runs, value lines, zero ring, clipping outline, web lines.
    /// </summary>
    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        // The rotation marker leads, beneath every following run.
        if (Rotation.StartAngleDegrees != 0)
        {
            // The center is the middle of the bounds after the offset: bounds (0, 0, 200, 100)
            // with offset (10, 5) gives (110, 55).
            var center = new Point(
                _bounds.Left + _bounds.Width / 2.0,
                _bounds.Top + _bounds.Height / 2.0) + offset;
            // The marker is emitted only for a rotation that is not zero degrees; at zero,
            // rendering starts with the runs.
            yield return RadarRotationMarkerEmitter.BuildArtifact(offset, center, Rotation);
        }

        // The runs in order; each run owns its own geometry.
        foreach (var run in Runs)
        {
            foreach (var artifact in RadarGizmoRunEmitter.Render(offset, run))
            {
                yield return artifact;
            }
        }

        // The gridline ribbons (back-to-front).
        foreach (var line in ValueLines)
        {
            // The value lines are drawn in the order stored, under the zero ring, so the zero ring
            // stays visible where they overlap.
            yield return RadarWebLineEmitter.BuildArtifact(offset, line);
        }

        // The zero line ring.
        RadarWebGizmoMapElement? zeroRing = ZeroLine;
        // A null zero line or clipping outline is skipped without taking a place in the order.
        if (zeroRing != null)
        {
            yield return RadarWebLineEmitter.BuildArtifact(offset, zeroRing);
        }

        // The clipping outline.
        RadarWebGizmoMapElement? clippingRing = ClippingLine;
        if (clippingRing != null)
        {
            yield return RadarWebLineEmitter.BuildArtifact(offset, clippingRing);
        }

        // The web lines last (back-to-front).
        foreach (var line in WebLines)
        {
            // Web lines come last, over all the other gizmo artifacts, though still under the
            // separate series elements.
            yield return RadarWebLineEmitter.BuildArtifact(offset, line);
        }
    }
}
