/*
 * Style record for area plot elements, whose Empty instance has a transparent background and
 * marker fill, zero marker size, no marker kind and a fixed z-order.
 */
using Dratanor.Oak.Core.Enums;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed record AreaPlotElementStyle(
  Color Background,
  Color MarkerFill,
  uint MarkerWidth,
  uint MarkerHeight,
  MarkerKind MarkerKind,
  int ZOrder
) : IChartElementStyle, IMarkerElementStyle
{
    public static AreaPlotElementStyle Empty { get; } =
    new(
      Colors.Transparent,
      Colors.Transparent,
      0,
      0,
      MarkerKind.None,
      2006
    );
}
