using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Services;

/// <summary>
/// Hides the series labels of a new chart whose data gives it more of them than the label layout
/// arranges: one label a series and category, series along the series direction. The style is
/// returned unchanged for any smaller data.
/// </summary>
public sealed class LabelVisibilityAnalyzer : IPlotDefinitionStyleAnalyzer
{
    // The plot renderer stops moving overlapping labels apart above this many labels.
    private const int MaximumLabelCount = 256;

    public IStaticStylePlotDefinition ApplyStyle(IStaticStylePlotDefinition plotDefinition, DimensionDirection seriesDirection, PipelineData data)
    {
        var series = seriesDirection == DimensionDirection.Row ? data.Rows : data.Columns;
        var categories = seriesDirection == DimensionDirection.Row ? data.Columns : data.Rows;
        var labelCount = series.Count(x => x.IsVisible) * categories.Count(x => x.IsVisible);

        if (labelCount <= MaximumLabelCount)
        {
            return plotDefinition;
        }

        return plotDefinition.Style.Visibility
            .Push(new StaticCustomization<bool>(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default), false))
            .Pipe(plotDefinition.Style.WithVisibility)
            .Pipe(plotDefinition.WithStyle);
    }
}
