/*
 * Immutable, value-compared bar style holding size, fill brush, border color and thickness, and a
 * z-order defaulting to zero.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Modification;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed record BarPlotElementStyle(
  ModableLength Size, IBrush Fill, Color BorderColor, double BorderThickness,
  int ZOrder = 0) : IChartElementStyle;
