/*
 * Computes and memoizes number runs for plot series, for per-category sums and for a grand total,
 * each keyed by the page object that produced the root of the syntax tree. GetGrandTotal finds
 * that page object, picks whether to skip line plots, then adds up the category sums, and each
 * category sum adds up the distinct series values resolved from the data property. The three
 * dictionaries hold results for the life of the instance and no code here removes entries. A later
 * call with the same keys therefore gets the stored result, even when properties or calculations
 * differ.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;

using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.Tables;

#endregion

namespace Dratanor.Oak.Core.Services;

public sealed class NumberRunCache : INumberRunCache
{
    /// <summary>
    /// Compound dictionary key; record value equality makes two keys with the same page object and
    /// category match.
    /// </summary>
    private sealed record PageObjectAndCategoryKey(
        PageObjectKey PageObjectKey,
        StructureDimensionKey CategoryKey);

    private readonly Dictionary<PageObjectKey, NumberRun> _grandTotalCache = new();
    /// <summary>
    /// The bool is the skipLine flag, so a category's sum with line plots and its sum without them
    /// are stored as separate entries.
    /// </summary>
    private readonly Dictionary<(PageObjectAndCategoryKey, bool), NumberRun> _grandTotalCategorySumCache = new();
    /// <summary>
    /// Outer map per page object and category, inner map per series key.
    /// </summary>
    private readonly Dictionary<PageObjectAndCategoryKey, Dictionary<SeriesKey, NumberRun>> _seriesNumberRunCache = new();

    public NumberRun GetGrandTotal(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        var rootPath = path.GetRoot();
        // A root whose producer is not an IPageObject yields null, and that null is not cached.
        if ((rootPath.Current.Annotation.Producer as IPageObject) is not { Key: var pageObjectKey })
        {
            return null;
        }
        if (_grandTotalCache.TryGetValue(pageObjectKey, out var result))
        {
            return result;
        }
        result = CalculateGrandTotal(rootPath, pageObjectKey, ambientContext, properties, calculations);
        // A null result is cached as well, so a failed calculation is not retried.
        _grandTotalCache.Add(pageObjectKey, result);
        return result;
    }

    public NumberRun GetSeriesNumberRun(SyntaxNodePath<IPlotSeriesAnnotation> seriesPath, PageObjectKey pageObjectKey, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        // A series with no plot category key returns null without caching.
        if (seriesPath.GetPlotCategoryKey() is not { } categoryKey)
        {
            return null;
        }
        var pageObjectAndCategoryKey = new PageObjectAndCategoryKey(pageObjectKey, categoryKey);
        if (_seriesNumberRunCache.TryGetValue(pageObjectAndCategoryKey, out var innerCache)
            && innerCache.TryGetValue(seriesPath.Annotation.Key, out var result))
        {
            return result;
        }
        result = ResolveSeriesNumberRun(seriesPath, ambientContext, properties, calculations);
        // The inner dictionary is created on the first series seen for this page object and
        // category; the indexer below also stores null results.
        if (!_seriesNumberRunCache.ContainsKey(pageObjectAndCategoryKey))
            _seriesNumberRunCache.Add(pageObjectAndCategoryKey, new Dictionary<SeriesKey, NumberRun>());
        _seriesNumberRunCache[pageObjectAndCategoryKey][seriesPath.Annotation.Key] = result;
        return result;
    }

    public NumberRun GetCategorySum(ISyntaxNodePath categoryPath, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations, bool skipLine)
    {
        var root = categoryPath.GetRoot();
        PageObjectKey? pageObjectKey =
            (root.Current.Annotation.Producer as IPageObject) is { Key: var key } ? key : null;
        if (pageObjectKey is null)
        {
            return null;
        }
        return GetCategorySum(categoryPath, pageObjectKey.Value, ambientContext, properties, calculations, skipLine);
    }

    private NumberRun GetCategorySum(ISyntaxNodePath categoryPath, PageObjectKey pageObjectKey, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations, bool skipLine)
    {
        // Any node that is not a plot category yields null.
        if (categoryPath.Current.Annotation is not PlotCategoryAnnotation { StructureDimensionKey: var categoryKey })
        {
            return null;
        }
        var key = (new PageObjectAndCategoryKey(pageObjectKey, categoryKey), skipLine);
        // The key includes skipLine, so sums with and without line plots are cached apart.
        if (_grandTotalCategorySumCache.TryGetValue(key, out var result))
        {
            return result;
        }
        // A series reached through several plots is counted once, using its first occurrence.
        // Example: series A=3 in both a bar and a line plot, plus B=4, sums to 7 rather than 10.
        var distinctSeries = categoryPath
            .GetFirstDescendents<IPlotSyntaxAnnotation>()
            .Pipe(plot => skipLine ? plot.Where(x => x.Annotation.PlotKind != PlotKind.LinePlot) : plot)
            .SelectMany(x => x.GetFirstDescendents<IPlotSeriesAnnotation>())
            .Select(x => (SeriesKey: x.Annotation.Key, NumberRun: ResolveSeriesNumberRun(x, ambientContext, properties, calculations)))
            .Distinct(x => x.SeriesKey)
            .Memoize();
        // On an empty sequence FirstOrDefault gives a default tuple with a null NumberRun. The
        // result is also null when only the first series failed to resolve, even if later series
        // resolved.
        var firstSeriesNumberRun = distinctSeries.FirstOrDefault().NumberRun;
        if (firstSeriesNumberRun is null)
        {
            return null;
        }
        var numberFormat = firstSeriesNumberRun.Number.CompositeFormat;
        var textStyle = firstSeriesNumberRun.TextStyle;
        // Series that did not resolve count as 0 in the sum.
        result = new NumberRun(new Number(distinctSeries.Sum(x => x.NumberRun?.Number.Value ?? 0), numberFormat), textStyle);
        _grandTotalCategorySumCache.Add(key, result);
        return result;
    }

    private NumberRun CalculateGrandTotal(ISyntaxNodePath rootPath, PageObjectKey pageObjectKey, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        var categories = rootPath.GetDescendents<PlotCategoryAnnotation>().Memoize();
        // skipLine is true unless every category holds only line plots. Example: if one category
        // has bar and line plots and another has only line plots, line plots are left out of every
        // category. A category with no plots counts as all-line, because All on an empty sequence
        // is true.
        var skipLine = !categories.All(
            static cat => cat.GetFirstDescendents<IPlotSyntaxAnnotation>().All(
                static x => x.Annotation.PlotKind == PlotKind.LinePlot));
        var categoryNumberRuns = categories
            .Select(x => GetCategorySum(x, pageObjectKey, ambientContext, properties, calculations, skipLine))
            .ExceptNulls()
            .Memoize();
        var firstCategoryNumberRun = categoryNumberRuns.FirstOrDefault();
        if (firstCategoryNumberRun is null)
        {
            return null;
        }
        var numberFormat = firstCategoryNumberRun.Number.CompositeFormat;
        var textStyle = firstCategoryNumberRun.TextStyle;
        return new NumberRun(new Number(categoryNumberRuns.Sum(x => x.Number.Value), numberFormat), textStyle);
    }

    private static NumberRun ResolveSeriesNumberRun(SyntaxNodePath<IPlotSeriesAnnotation> seriesPath,
        ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        // The value is used only when the resolved Text passes IsSingleInline as a NumberRun; any
        // other shape gives null.
        if (!properties.ResolveValue<Dratanor.Data.Infrastructure.Text, DataProperty>(seriesPath, ambientContext, calculations).IsSingleInline<NumberRun>(out var numberRun))
        {
            return null;
        }
        return numberRun;
    }
}
