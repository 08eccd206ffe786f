/*
 * Wraps another plot preference configuration and passes most settings through to it. The border
 * color, the border thickness and the two auxiliary fill colors are replaced with fixed values.
 */
using Dratanor.Oak.Core.Theming;
using Grunt.Chromatics;
using Dratanor.Oak.Core.Enums;

namespace Dratanor.Oak.Core.Configuration;

[Obsolete("This class is a temporary workaround before we get a customization in place")]
public sealed class ZalvaroPlotPreferenceContainer : IPlotPreferenceConfiguration
{
    private readonly IPlotPreferenceConfiguration _inner;

    public ZalvaroPlotPreferenceContainer(IPlotPreferenceConfiguration inner)
    {
        _inner = inner;
    }

    public bool FixedChartArea => _inner.FixedChartArea;
    /// <summary>
    /// Fixed dark grey (RGB 25, 25, 25), whatever the inner configuration says.
    /// </summary>
    public IColorPointer BorderColor => ColorPointer.FromRgb(25, 25, 25);
    public double? BorderThickness => 0.75;

    public double? CategoryAxisThickness => _inner.CategoryAxisThickness;
    public double? ChartCategoryGap => _inner.ChartCategoryGap;
    public double? ChartFontSize => _inner.ChartFontSize;
    /// <summary>
    /// Auxiliary rectangles get a transparent fill, ignoring the inner configuration.
    /// </summary>
    public IColorPointer DefaultAuxiliaryRectangleFillColor => ColorPointer.FromColor(Colors.Transparent);
    /// <summary>
    /// Text box fill follows the page theme's Accent1 base color, so it changes with the theme
    /// rather than being a fixed RGB value.
    /// </summary>
    public IColorPointer DefaultAuxiliaryTextBoxFillColor => new PageColorPointer(ThemeBaseIndex.Accent1, ThemeVariationIndex.BaseColor);

    public double GridlineThickness => _inner.GridlineThickness;

    public bool? GridlineVisibility => _inner.GridlineVisibility;
    public double? LinePlotLineThickness => _inner.LinePlotLineThickness;
    public bool? SeriesLabelsVisibility => _inner.SeriesLabelsVisibility;

    public double ValueAxisThickness => _inner.ValueAxisThickness;
    public bool? ValueAxisTitleVisibility => _inner.ValueAxisTitleVisibility;
    public bool? ValueAxisVisibility => _inner.ValueAxisVisibility;
    public bool AllowSeriesLabels => _inner.AllowSeriesLabels;

}
