/*
 * Computes the two levels, from and to, that a level-difference annotation spans on a flex
 * waterfall chart. It finds the waterfall category nodes for the label's path and derives the flow
 * direction using the first node's annotation. WaterfallFlexCalculationModule then builds
 * per-category stacked data, and each end of the annotation is read from that data. A chart with
 * no categories yields null rather than a pair.
 */
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Processes.PlotHarvest.Modules;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Modules;

public static class WaterfallFlexLevelDifferenceModule
{
    public static (double from, double to)? CalculateValues(
        LevelDifferenceAuxiliaryAnnotation auxiliaryAnnotation,
        SyntaxNodePath<ILabelAnnotation> path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        var categories = WaterfallFlexPlotHarvestModule.GetWaterfallCategoryNodes(path);

        var categoryNode = categories.FirstOrDefault();

        if (categoryNode is null)
        {
            return null;
        }

        var flowDirection = WaterfallFlexPlotHarvestModule.GetFlowDirection(
            ambientContext,
            categories,
            categoryNode.NodePath.Annotation);

        var categorySeriesData = WaterfallFlexCalculationModule.BuildCategories(flowDirection, categories, ambientContext);

        var from = GetWaterfallStackedValue(auxiliaryAnnotation.From, categorySeriesData);
        var to = GetWaterfallStackedValue(auxiliaryAnnotation.To, categorySeriesData);
        return (from, to);
    }

    private static double GetWaterfallStackedValue(
        IInteractionTarget target,
        IEnumerable<WaterfallFlexCalculationModule.CategoryKeyToFlexCategoryData> categories)
    {
        // AtZero, and any target that does not name a category, measure from the zero line, so
        // both give 0.
        if (target is AtZero || target is not ICategoryTarget categoryTarget)
        {
            return 0;
        }

        // Only the first entry whose key equals the target's category is used. A category absent
        // from the built data also gives 0 instead of failing.
        var matchingCategorySeriesData = categories.FirstOrDefault(x => x.CategoryKey == categoryTarget.Category);

        if (matchingCategorySeriesData is null)
        {
            return 0;
        }

        // The stack position picks one series value or the top, bottom or net of the category; any
        // other category target gives 0.
        return categoryTarget switch
        {
            AtSegment atSegment => matchingCategorySeriesData.AtSeries(atSegment.Series),
            AtStackTop => matchingCategorySeriesData.Top,
            AtStackBottom => matchingCategorySeriesData.Bottom,
            AtStackNet => matchingCategorySeriesData.Net,
            _ => 0,
        };
    }
}
