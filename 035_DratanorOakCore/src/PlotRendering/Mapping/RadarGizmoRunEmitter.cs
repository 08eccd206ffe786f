using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Rendering;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// The hit geometry of one radar series run: its clipped fill, when the fill is hit-visible, and its clipped outline
/// figures, when the outline is; invisible, at the run's fill and outline z-orders, carrying the run as their data. The
/// run's points are local to the plot's bounds, so they are placed at the offset alone.
/// </summary>
public static class RadarGizmoRunEmitter
{
    public static IEnumerable<IRenderArtifact> Render(Vector offset, RadarGizmoRun run)
    {
        if (run.FillHitVisible && run.ClippedFill.Length >= 3)
        {
            var bounds = Rectangle.From(run.ClippedFill);
            var geometry = RadarGeometryHelper.BuildClosedPolygon(run.ClippedFill, bounds, isClosed: true, isFilled: true);
            yield return PathArtifact.Create(bounds.Point + offset, run.FillZOrder, new SolidColorBrush(Colors.Transparent),
                Pen.None, geometry, run);
        }

        var outlinePoints = run.ClippedOutlineFigures.SelectMany(x => x).ToArray();
        if (run.OutlineHitVisible && outlinePoints.Length >= 2)
        {
            var bounds = Rectangle.From(outlinePoints);
            var geometry = RadarGeometryHelper.BuildOpenFigures(run.ClippedOutlineFigures, bounds);
            yield return PathArtifact.Create(bounds.Point + offset, run.OutlineZOrder, new SolidColorBrush(Colors.Transparent),
                Pen.Create(Colors.Transparent, run.OutlineThickness), geometry, run);
        }
    }
}
