/*
 * Builds a clustered plot from a harvested plot package by picking a vertical or horizontal
 * categorical plot type and delegating construction to a shared module. The public Build reads the
 * direction from the package's annotation to choose the type. The private generic Build then
 * checks the annotation kind and hands everything, plus a per-node category factory, to
 * PlotBuilderModule.
 */
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Processes.PlotHarvest.Modules;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using System.Collections.Immutable;
using Dratanor.Oak.Core.Plotting;

// ReSharper disable once CheckNamespace
namespace Dratanor.Oak.Core.Processes.PlotHarvest.Builders;

public static class ClusteredPlotBuilder
{
    private static TPlot Build<TPlot>(
        PlotHarvesterPlotPackage harvestPackage,
        ISyntaxPackageResult packageResult,
        SyntaxTreeRenderer renderer,
        ChartDirection chartDirection) where TPlot : IPlot
    {
        // Only a PlotSyntaxAnnotation supplies the Attributes used below, so any other annotation
        // type throws NotSupportedException.
        if (harvestPackage.PlotAnnotation is not PlotSyntaxAnnotation plotAnnotation)
            throw new NotSupportedException($"ClusteredPlotBuilder only supports {typeof(PlotSyntaxAnnotation)}. Got {harvestPackage.PlotAnnotation}");
        var attributes = plotAnnotation.Attributes;

        // The lambda builds each category through CategoryModule, capturing this call's
        // packageResult, renderer and chartDirection.
        TPlot plot = PlotBuilderModule.BuildEgocentricPlot<TPlot>(
            harvestPackage,
            packageResult,
            renderer,
            plotAnnotation,
            chartDirection,
            attributes,
            node => CategoryModule.CreateCategory(node, packageResult, renderer, chartDirection));

        return plot;
    }


    public static IPlot Build(
        PlotHarvesterPlotPackage harvestPackage,
        ISyntaxPackageResult packageResult,
        SyntaxTreeRenderer renderer,
        ChartDirection chartDirection)

    {
        IPlot plot;
        // The plot type follows the annotation's direction, while the chartDirection argument is
        // passed on unchanged. Any value other than Vertical yields a horizontal plot.
        if (harvestPackage.PlotAnnotation.ChartDirection == ChartDirection.Vertical)
        {
            plot = ClusteredPlotBuilder.Build<CategoricalPlotVertical>(
                                          harvestPackage,
                                          packageResult,
                                          renderer,
                                          chartDirection);
        }
        else
        {
            plot = ClusteredPlotBuilder.Build<CategoricalPlotHorizontal>(
                                         harvestPackage,
                                         packageResult,
                                         renderer,
                                         chartDirection);
        }

        return plot;
    }
}
