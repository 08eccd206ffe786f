/*
 * Computes the from and to levels of a level-difference annotation on a classic waterfall chart.
 * Unlike the flex variant, it builds the running per-category data itself. Categories are put in
 * flow order, each category's series data is read through a property resolver, and each step is
 * chained to the previous step's accumulated result. Both annotation ends are then looked up in
 * that running sequence by category key and stack position, and a chart with no categories yields
 * null.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes.PlotHarvest.Modules;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure.Modules;

public static class WaterfallLevelDifferenceModule
{
    public static (double from, double to)? CalculateValues(
        LevelDifferenceAuxiliaryAnnotation auxiliaryAnnotation,
        SyntaxNodePath<ILabelAnnotation> path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        var categories = WaterfallPlotModule.GetWaterfallCategoryNodes(path.GetRoot(), path);

        var categoryNode = categories.FirstOrDefault();

        if (categoryNode is null)
        {
            return null;
        }

        var flowDirection =
            WaterfallPlotModule.GetFlowDirection(ambientContext, categories, categoryNode.NodePath.Annotation)!;

        // Right-to-left charts sort on the negated index, so indices 0, 1, 2 are processed as 2,
        // 1, 0 and accumulation starts from the rightmost category.
        var orderedCategories =
            categories.OrderBy(x => flowDirection is not ChartFlowDirection.RightToLeft
                ? x.CategoryIndex
                : -x.CategoryIndex);

        var resolver = new SyntaxPropertyResolver(properties, ambientContext, calculations);

        // Scan starts from a null seed and passes each accumulated result into the next
        // BuildCategory call, so every category's totals build on those before it. ExceptNulls
        // drops any null entries, and Memoize lets the two lookups below share one evaluation of
        // the chain instead of rebuilding it.
        var categorySeriesData = orderedCategories.Scan(
                (WaterfallPlotModule.WaterfallAccumulateCategorySeries?)null,
                (sumCategory, waterfallCategory) => BuildCategory(
                    sumCategory!,
                    waterfallCategory,
                    resolver))
            .ExceptNulls()
            .Memoize();

        var from = GetWaterfallStackedValue(auxiliaryAnnotation.From, categorySeriesData);
        var to = GetWaterfallStackedValue(auxiliaryAnnotation.To, categorySeriesData);
        return (from, to);
    }

    /// <summary>
    /// For the first category, last is the null seed passed in by Scan; later calls receive the
    /// previous category's accumulated result.
    /// </summary>
    private static WaterfallPlotModule.WaterfallAccumulateCategorySeries BuildCategory(
        WaterfallPlotModule.WaterfallAccumulateCategorySeries last,
        WaterfallPlotModule.WaterfallCategoryNode categoryNode,
        ISyntaxPropertyResolver resolver)
    {
        var categorySeriesData = WaterfallPlotModule.GetCategoryData(
            categoryNode.NodePath,
            categoryNode.NodePath.Annotation,
            resolver);

        return new WaterfallPlotModule.WaterfallAccumulateCategorySeries(
            last,
            categoryNode.CategoryKey,
            categorySeriesData);
    }

    private static double GetWaterfallStackedValue(
        IInteractionTarget target,
        IEnumerable<WaterfallPlotModule.WaterfallAccumulateCategorySeries> categorySeriesData)
    {
        // Targets at zero, or not tied to a category, resolve to 0, and so does a category with no
        // entry in the accumulated data.
        if (target is AtZero || target is not ICategoryTarget categoryTarget)
        {
            return 0;
        }

        var matchingCategorySeriesData = categorySeriesData.FirstOrDefault(x => x.CategoryKey == categoryTarget.Category);

        if (matchingCategorySeriesData is null)
        {
            return 0;
        }

        // The stack position selects a single series value or the top, bottom or net of the
        // matched category; any other category target gives 0.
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
