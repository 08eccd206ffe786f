using Dratanor.Data;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// A grey-circle "diagnostic" gizmo marking a radar plot whose data is invalid.
/// </summary>
/// <param name="Bounds">The circle's bounding rect.</param>
public record RadarInvalidDataMapElement(Rectangle Bounds) : IRenderableMapElement, ICollidablePlotElement
{
    /// <summary>
    /// Bounds is used unchanged both as the hit area and as the circle's box.
    /// </summary>
    public Rectangle BoundingBox
    {
        get { return Bounds; }
    }

    public IEnumerable<Rectangle> Primitives
    {
        get { yield return Bounds; }
    }

    public bool IsSame(ICollidablePlotElement other)
    {
        // Record equality compares Bounds, so two separate instances with the same rectangle count
        // as the same element.
        return other is RadarInvalidDataMapElement element && element == this;
    }

    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        // Grey (Gray 400), transparent fill, 1 px grey stroke.
        var gray400 = Color.FromRgb(113, 128, 150);

        // The zero argument and null final argument are passed through as given; the fill is
        // transparent, so only the stroke shows.
        yield return new EllipseArtifact(
            Bounds.Offset(offset),
            0,
            new SolidColorBrush(Colors.Transparent),
            Pen.Create(gray400, 1d),
            null);
    }
}
