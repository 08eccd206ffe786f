using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// A style descriptor for scatter plot items
/// </summary>
/// <param name="Background">The color for the inside of the scatter plot item</param>
/// <param name="BorderColor">The color of the border of the scatter plot item</param>
/// <param name="BorderThickness">The thickness of the border</param>
/// <param name="ZOrder">The Z-order to use</param>
public readonly record struct ScatterPlotElementStyle(Color Background, Color BorderColor, double BorderThickness, int ZOrder = 0)
    : IChartElementStyle;
