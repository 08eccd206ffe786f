/*
 * A bar map element that can be drawn with axis breaks. It carries its bar point, the break
 * visuals and an optional origin clipper.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Rendering;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public interface IBreakableBarMapElement
{
    ImmutableArray<AxisBreakVisual> AxisBreakVisuals { get; }

    BarPoint BarPoint { get; }

    IOriginClipper? OriginClipper { get; }
}
