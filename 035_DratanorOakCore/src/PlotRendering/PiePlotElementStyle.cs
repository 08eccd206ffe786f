using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// A style descriptor for pie plot items
/// </summary>
/// <param name="Background">The color for the inside of the pie plot item</param>
/// <param name="BorderColor">The color of the border of the pie plot item</param>
/// <param name="BorderThickness">The thickness of the border</param>
/// <param name="Size">The width of the pie stroke</param>
/// <param name="ZOrder">The Z-order to use</param>
public sealed record PiePlotElementStyle(Color Background, Color BorderColor, double BorderThickness, double Size,
    int ZOrder = 0) : IChartElementStyle;
