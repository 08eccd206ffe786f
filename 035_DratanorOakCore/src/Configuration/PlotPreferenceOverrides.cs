/*
 * Holds optional overrides for plot and chart appearance, such as thicknesses, visibility flags,
 * font size, gap and colours. A null property means that setting is not overridden.
 */
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Configuration;

/// <summary>
/// As a record it compares by value, so two instances holding equal settings are equal, and a with
/// expression yields a changed copy.
/// </summary>
public sealed record PlotPreferenceOverrides
{
    public bool? AllowSeriesLabels { get; init; }
    public IColorPointer? BorderColor { get; init; }
    public double? BorderThickness { get; init; }
    public double? CategoryAxisThickness { get; init; }
    public double? ChartCategoryGap { get; init; }
    public double? ChartFontSize { get; init; }
    public IColorPointer? DefaultAuxiliaryRectangleFillColor { get; init; }
    public IColorPointer? DefaultAuxiliaryTextBoxFillColor { get; init; }
    public bool? FixedChartArea { get; init; }
    public double? GridlineThickness { get; init; }
    public bool? GridlineVisibility { get; init; }
    public double? LinePlotLineThickness { get; init; }
    public bool? SeriesLabelsVisibility { get; init; }
    public double? ValueAxisThickness { get; init; }
    public bool? ValueAxisTitleVisibility { get; init; }
    public bool? ValueAxisVisibility { get; init; }
}
