using Dratanor.Data;
using Dratanor.Elements;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// A pure-data map element carrying everything needed to render one radar data value's
/// marker: the Cartesian marker center, the data point, the resolved <see cref="MarkerKind"/>,
/// the fill color and the marker box size. <see cref="BoundingBox"/> uses the shared
/// <see cref="MarkerRenderingResource.GetMarkerBounds"/> so query and render agree; a
/// suppressed marker has no primitives and renders nothing, and
/// <see cref="Render"/> yields nothing for <see cref="MarkerKind.None"/>.
/// </summary>
public sealed class RadarMarkerMapElement : IRenderableMapElement, ICollidablePlotElement
{
    /// <summary>
    /// Creates a marker element.
    /// </summary>
    /// <param name="location">The Cartesian marker center (the display vertex).</param>
    /// <param name="dataPoint">The typed per-value inputs backing this element.</param>
    /// <param name="markerKind">The resolved per-value marker kind.</param>
    /// <param name="fill">The fill color.</param>
    /// <param name="width">The marker box width.</param>
    /// <param name="height">The marker box height.</param>
    /// <param name="isSuppressed">A "no marker" suppression — see
    /// <see cref="IsSuppressed"/>.</param>
    public RadarMarkerMapElement(
        Point location,
        RadarDataPoint dataPoint,
        MarkerKind markerKind,
        Color fill,
        uint width,
        uint height,
        bool isSuppressed = false,
        int zOrder = 0)
    {
        Location = location;
        // Only the data point is null-checked; the other arguments are value types.
        DataPoint = dataPoint ?? throw new ArgumentNullException(nameof(dataPoint));
        MarkerKind = markerKind;
        Fill = fill;
        Width = width;
        Height = height;
        IsSuppressed = isSuppressed;
        ZOrder = zOrder;
    }

    /// <summary>
    /// The Cartesian marker center — the data value's display vertex at its category axis.
    /// </summary>
    public Point Location { get; }

    /// <summary>
    /// The typed per-value inputs backing this element.
    /// </summary>
    public RadarDataPoint DataPoint { get; }

    /// <summary>
    /// The resolved per-value marker kind; <see cref="MarkerKind.None"/> renders nothing.
    /// </summary>
    public MarkerKind MarkerKind { get; }

    /// <summary>
    /// The fill color.
    /// </summary>
    public Color Fill { get; }

    /// <summary>The marker box width.</summary>
    public uint Width { get; }

    /// <summary>The marker box height.</summary>
    public uint Height { get; }
    /// <summary>
    /// <c>True</c> suppresses this value's marker wholesale: no primitives, empty bounds and
    /// no render artifacts.
    /// </summary>
    public bool IsSuppressed { get; }

    /// <summary>
    /// The Z-order passed to the marker renderer.
    /// </summary>
    public int ZOrder { get; }

    /// <summary>
    /// The marker box positioned at its <see cref="Location"/> via the shared
    /// <see cref="MarkerRenderingResource.GetMarkerBounds"/> helper. Empty when the marker is
    /// suppressed.
    /// </summary>
    public Rectangle BoundingBox =>
        !IsSuppressed
            ? MarkerRenderingResource.GetMarkerBounds(Width, Height, Location)
            : default;

    /// <summary>
    /// Bounds is an alias of BoundingBox, so it is also empty when the marker is suppressed.
    /// </summary>
    public Rectangle Bounds
    {
        get { return BoundingBox; }
    }

    public IEnumerable<Rectangle> Primitives
    {
        get
        {
            // Suppressed markers are not pickable.
            if (!IsSuppressed)
                yield return BoundingBox;
        }
    }

    /// <summary>
    /// Identity comparison, so two markers with equal values are still different elements.
    /// </summary>
    public bool IsSame(ICollidablePlotElement other)
    {
        return ReferenceEquals(other, this);
    }

    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        // Suppressed markers emit no geometry.
        if (IsSuppressed)
            yield break;

        // A MarkerKind.None marker still has bounds and a primitive; it can be picked but draws
        // nothing.
        if (MarkerKind == MarkerKind.None)
            yield break;

        // The offset moves only the center; width and height go to the renderer unchanged.
        foreach (var artifact in MarkerRenderingResource.RenderMarker(
                     MarkerKind, ZOrder, Fill, Width, Height, Location + offset))
            yield return artifact;
    }
}
