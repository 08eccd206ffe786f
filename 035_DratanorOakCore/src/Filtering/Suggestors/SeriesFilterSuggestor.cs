/*
 * Suggests a series filter, sometimes paired with a category filter, from the syntax nodes
 * selected in a page object. SuggestFilters gets the selected node paths through the inspector,
 * collects the distinct annotations on those nodes, and stops unless some are plot series
 * annotations. For charts, the two static helpers decide whether the selection lies in one
 * category or spans one line or area segment; in that case a category filter is built from the
 * first series node's closest category annotation. The series filter is always added, and the list
 * size decides between a plain and a grouped suggestion.
 */
using Dratanor.Foundation;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using System.Collections.Immutable;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Filtering.Suggestors;

[AutoRegister(LifestyleType.Scoped, typeof(IFilterSuggestor))]
public class SeriesFilterSuggestor(ISelectionPipeline selectionPipeline, ISelectionResultInspector selectionInspector) : ISyntaxFilterSuggestor
{
    /// <summary>
    /// Distinct treats a missing (null) closest annotation as one more value, so the result is true
    /// only when all nodes share one category annotation or all lack one; an empty set gives 0 and
    /// returns false.
    /// </summary>
    static bool IsSingleCategory(IReadOnlySet<ISyntaxNodePath> selectedNodes)
    {
        return selectedNodes
            .Select(n => n.GetClosestAnnotationOfType<PlotCategoryAnnotation>())
            .Distinct()
            .Count() == 1;
    }

    /// <summary>
    /// Requires exactly two distinct closest category annotations, with null counted as a value.
    /// Only the first node's closest plot annotation is checked: line, area and 100% stacked area
    /// kinds return true, while any other kind or a missing annotation returns false.
    /// </summary>
    static bool IsSingleLineOrAreaSegment(IReadOnlySet<ISyntaxNodePath> selectedNodes)
    {
        if (selectedNodes
            .Select(n => n.GetClosestAnnotationOfType<PlotCategoryAnnotation>())
            .Distinct()
            .Count() != 2)
        {
            return false;
        }

        var firstPlotAnnotation = selectedNodes
            .Select(x => x.GetClosestAnnotationOfType<IPlotSyntaxAnnotation>())
            .FirstOrDefault();

        if (firstPlotAnnotation == null)
        {
            return false;
        }

        return firstPlotAnnotation.PlotKind == PlotKind.LinePlot || firstPlotAnnotation.PlotKind == PlotKind.AreaPlot || firstPlotAnnotation.PlotKind == PlotKind.Stacked100AreaPlot;
    }
    
    public IEnumerable<FilterSuggestion> SuggestFilters(PageObjectKey pageObjectKey, InclusionType inclusionType)
    {
        var pageObjectSelectionResult = selectionPipeline.LastResult.FindPageObjectResult<IPageObjectSelectionResult>(pageObjectKey);

        if (pageObjectSelectionResult == null)
        {
            yield break;
        }

        var selectedNodes = selectionInspector.GetSelectedNodes(pageObjectSelectionResult);
        
        var targetedAnnotations = selectedNodes.Select(x => x.Current.Annotation).Distinct().ToArray();
        var plotSeriesAnnotations = targetedAnnotations.OfType<IPlotSeriesAnnotation>().ToArray();
        
        if (plotSeriesAnnotations.Length == 0)
        {
            yield break;
        }
        
        var filters = new List<IFilter>();
        // Category narrowing applies only to chart results; for any other result only the series
        // filter is suggested.
        if (pageObjectSelectionResult.PageObjectResult is ChartObjectResult chartObjectResult)
        {
            if (IsSingleCategory(selectedNodes) || IsSingleLineOrAreaSegment(selectedNodes))
            {
                var selectedSeriesPath = selectedNodes
                    .FirstOrDefault(a => a.Current.Annotation is IPlotSeriesAnnotation);

                // The category comes from the first node whose own annotation is a series
                // annotation; when that node has no category annotation above it, no category
                // filter is added.
                var plotCategoryAnnotation = selectedSeriesPath?.GetClosestAnnotationOfType<PlotCategoryAnnotation>();
                if (plotCategoryAnnotation != null)
                {
                    var categoryResult = chartObjectResult.Structure.Categories.GetByStructureKey(plotCategoryAnnotation.StructureDimensionKey);
                    string name = FilterSuggestionRootSource.GetNameFromCellContent(chartObjectResult, categoryResult.DataKey);
                    var categoryFilter = Filters.CategoryFilter.Create(categoryResult.StructureKey, name);
                    filters.Add(categoryFilter);
                }
            }
        }
        var seriesKeys = plotSeriesAnnotations.Select(x => x.Key).ToImmutableArray();
        
        // The score is the share of distinct targeted annotations that are series annotations; for
        // example, 3 series annotations among 4 distinct annotations gives 3 / 4.0 = 0.75.
        SuggestionScore suggestionScore = new(plotSeriesAnnotations.Length / (double)targetedAnnotations.Length, SuggestionPriority.Prefer);
        
        filters.Add(Filters.SeriesFilter.Create(seriesKeys));
        
        // The series filter is always present, so a count of 1 means no category filter was added
        // and a plain suggestion is returned. A count of 2 means both filters are present and
        // produces the grouped "Selected segments" suggestion.
        if (filters.Count == 1)
        {
            if (filters.FirstOrDefault() is { } singleFilter)
            {
                yield return FilterSuggestion.CreateSimple(singleFilter, inclusionType, suggestionScore);
            }
            yield break;
        }
        
        if (filters.Count > 1)
        {
            yield return new FilterSuggestion(
                filters.ToImmutableArray(),
                ImmutableArray<IFilter>.Empty,
                suggestionScore,
                "Selected segments",
                AbstractIcons.TableArray,
                "Selection",
                ImmutableArray<string>.Empty
            );
        }
    }
}
