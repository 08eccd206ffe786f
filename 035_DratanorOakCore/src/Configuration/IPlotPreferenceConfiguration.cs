/*
 * Supplies plot style preferences. Most values are nullable, so an unset preference differs from a
 * set one, while AllowSeriesLabels, FixedChartArea, GridlineThickness and ValueAxisThickness are
 * not nullable and always carry a value.
 */
using System;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Configuration;

public interface IPlotPreferenceConfiguration
{
    bool AllowSeriesLabels { get; }
    IColorPointer BorderColor { get; }
    Double? BorderThickness { get; }
    Double? CategoryAxisThickness { get; }
    Double? ChartCategoryGap { get; }
    Double? ChartFontSize { get; }
    IColorPointer DefaultAuxiliaryRectangleFillColor { get; }
    IColorPointer DefaultAuxiliaryTextBoxFillColor { get; }
    Boolean FixedChartArea { get; }
    Double GridlineThickness { get; }
    Boolean? GridlineVisibility { get; }
    Double? LinePlotLineThickness { get; }

    Boolean? SeriesLabelsVisibility { get; }
    Double ValueAxisThickness { get; }
    Boolean? ValueAxisTitleVisibility { get; }
    Boolean? ValueAxisVisibility { get; }
}
