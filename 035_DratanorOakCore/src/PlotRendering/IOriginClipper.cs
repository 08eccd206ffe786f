/*
 * Handles clipped drawing for elements such as breakable bar map elements. ArrangeClipped turns
 * bounds, a ZOrder and axis break visuals into axis break data. RenderClipped produces render
 * artifacts for the bounds, using a fill brush, border width, border color and offset.
 */
using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering;

public interface IOriginClipper
{
    AxisBreakData ArrangeClipped(Rectangle bounds, int zOrder, ImmutableArray<AxisBreakVisual> axisBreakVisuals);

    IEnumerable<IRenderArtifact> RenderClipped(Rectangle bounds, int zOrder, IBrush fill, double border,
        Color borderColor, Vector offset);
}
