/*
 * Value-typed funnel style holding a background color and a ZOrder that defaults to 0.
 */
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering;

public readonly record struct FunnelPlotElementStyle(Color Background, int ZOrder = 0) : IChartElementStyle
{
}
