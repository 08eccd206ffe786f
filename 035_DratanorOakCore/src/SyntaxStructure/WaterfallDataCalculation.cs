/*
 * Computes one waterfall figure for a syntax node. It finds the plot category the node belongs to
 * and rebuilds every category of that waterfall in flow order, linking each one to the category
 * before it. It then asks the matching category for either one series' sum or its overall total.
 * Series values are read again from each series' data on every call, and data that is not numeric
 * becomes null.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes.PlotHarvest.Modules;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure;

public static class WaterfallDataCalculation
{
    public static double? Calculate(WaterfallDataCalculationType type, ISyntaxNodePath path, ISyntaxAmbientContext ambientContext)
    {
        var category = ResolveCategory(path, ambientContext);

        // When the tree holds no waterfall category node, the result is null rather than a number.
        if (category is null)
        {
            return null;
        }

        // Any calculation type other than the two handled here throws NotSupportedException.
        return type switch
        {
            WaterfallDataCalculationType.SumSeries => SumSeriesTotal(path, category),
            WaterfallDataCalculationType.SumTotal => category.SumTotal(),
            _ => throw new NotSupportedException()
        };
    }

    static ImmutableArray<WaterfallPlotModule.WaterfallAccumulateCategorySeries> BuildCategories(ChartFlowDirection chartFlowDirection, IEnumerable<WaterfallPlotModule.WaterfallCategoryNode> categoryNodes, ISyntaxAmbientContext syntaxAmbientContext)
    {
        return
        [
            ..categoryNodes
                .OrderBy(x => chartFlowDirection is not ChartFlowDirection.RightToLeft ? x.CategoryIndex : -x.CategoryIndex)
                .Scan(null as WaterfallPlotModule.WaterfallAccumulateCategorySeries, (sumCategory, waterfallCategory) => BuildCategory(sumCategory, waterfallCategory, syntaxAmbientContext))
                .ExceptNulls()
                .Memoize()
        ];
    }

    static WaterfallPlotModule.WaterfallAccumulateCategorySeries BuildCategory(WaterfallPlotModule.WaterfallAccumulateCategorySeries last, WaterfallPlotModule.WaterfallCategoryNode categoryNode, ISyntaxAmbientContext syntaxAmbientContext)
    {
        var moveToBase = WaterfallPlotModule.IsForceToBase(categoryNode.CategoryKey, categoryNode.NodePath.Annotation.ForceToBase, categoryNode.NodePath);

        // The key pairs the series key with its position, so two series sharing a key stay
        // separate and ToImmutableDictionary does not throw on the duplicate.
        var seriesDict = categoryNode.NodePath.GetDirectDescendents<WaterfallPlotSeriesAnnotation>()
            .Select((series, i) => new { SeriesIndex = i, SeriesKey = series.Annotation.Key, Value = GetDataValue(series, syntaxAmbientContext), NodePath = series })
            .ToImmutableDictionary(x => (x.SeriesKey, x.SeriesIndex), x => new WaterfallPlotModule.WaterfallSeriesEntry(x.NodePath, moveToBase, x.Value));

        return new WaterfallPlotModule.WaterfallAccumulateCategorySeries(last, categoryNode.CategoryKey, new WaterfallPlotModule.WaterfallCategorySeriesData(moveToBase, seriesDict));
    }

    /// <summary>
    /// Only text made of exactly one number run yields a number; any other text gives null.
    /// </summary>
    static double? GetAsNumber(Text x) => !x.IsSingleInline<NumberRun>(out var run) ? null : run.Number.Value;

    static double? GetDataValue(SyntaxNodePath<WaterfallPlotSeriesAnnotation> path, ISyntaxAmbientContext ambientContext) => DataPointer.GetData(path, ambientContext)?.Pipe(GetAsNumber);

    static WaterfallPlotModule.WaterfallAccumulateCategorySeries? ResolveCategory(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext)
    {
        var root = path.GetRoot();
        var categoryKey = path.GetPlotCategoryKey();
        var nodes = WaterfallPlotModule.GetWaterfallCategoryNodes(root, path);

        var categoryNode = nodes.FirstOrDefault();

        if (categoryNode is null)
        {
            return null;
        }

        var categoriesMemo = BuildCategories(WaterfallPlotModule.GetFlowDirection(ambientContext, nodes, categoryNode.NodePath.Annotation), nodes, ambientContext);

        // First throws if none of the built categories carries the path's category key.
        return categoriesMemo.First(x => x.CategoryKey == categoryKey);
    }

    static double? SumSeriesTotal(ISyntaxNodePath path, WaterfallPlotModule.WaterfallAccumulateCategorySeries category)
    {
        var seriesKey = path.GetClosest<WaterfallPlotSeriesAnnotation>()?.Annotation.Key;

        // A path with no enclosing series annotation has no series to sum, so it yields null.
        if (seriesKey is null)
        {
            return null;
        }

        return category.SumSeries(seriesKey.Value);
    }
}
