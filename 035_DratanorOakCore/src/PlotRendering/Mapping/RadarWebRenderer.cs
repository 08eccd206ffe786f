using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// Draws a radar web gizmo on its own: the fill band of a stacked radar's ring, when it has one, then the web line.
/// Both are invisible hit geometry, local to the element's bounds, carrying the element as their data.
/// </summary>
public static class RadarWebRenderer
{
    public static IEnumerable<IRenderArtifact> Render(RadarWebGizmoMapElement element, Vector offset)
    {
        if (element.FillPolygon.Length >= 3)
        {
            var geometry = RadarGeometryHelper.BuildClosedPolygon(element.FillPolygon, new Rectangle(element.Bounds.Size), isClosed: true, isFilled: true);
            yield return PathArtifact.Create(element.Bounds.Point + offset, element.ZOrder, new SolidColorBrush(Colors.Transparent),
                Pen.None, geometry, element);
        }

        yield return RadarWebLineEmitter.BuildArtifact(offset, element);
    }
}
