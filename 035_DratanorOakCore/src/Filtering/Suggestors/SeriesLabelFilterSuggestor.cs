/*
 * Suggests a series-label filter when the selection is made of series labels, and may add category
 * and series filters. SuggestFilters continues only when MaybeExclusive over the distinct
 * annotations on the selected nodes gives a SeriesLabelAnnotation, and then uses the first label
 * node as its reference. For charts, a category filter is added when all selected nodes share one
 * closest category annotation, and a series filter when they share one series annotation that
 * matches a series result. If any filter was added, a grouped suggestion ending with the label
 * filter is returned; otherwise the label filter is suggested alone.
 */
using Dratanor.Foundation;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure;
using System.Collections.Immutable;
using Dratanor.Oak.Core.Modification;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Oak.Core.Filtering.Suggestors;

[AutoRegister(LifestyleType.Scoped, typeof(IFilterSuggestor))]
public class SeriesLabelFilterSuggestor(
    ISelectionPipeline selectionPipeline,
    ISelectionResultInspector selectionInspector) : ISyntaxFilterSuggestor
{
    /// <summary>
    /// Reads a category name from the chart data, using the cell where the given data dimension
    /// meets the chart's category dimension, as plain text. A chart with no category dimension
    /// gives an empty string.
    /// </summary>
    static string GetNameFromCellContent(ChartObjectResult chartObjectResult, DataDimensionKey dataDimensionKey)
    {
        if (chartObjectResult.Structure.CategoryDimension.HasValue)
        {
            CellDataKey cellDataKey = new (dataDimensionKey, chartObjectResult.Structure.CategoryDimension.Value);
            return chartObjectResult.Data.GetCell(cellDataKey).Content.ToPlainText();
        }
        return string.Empty;
    }

    public IEnumerable<FilterSuggestion> SuggestFilters(PageObjectKey pageObjectKey, InclusionType inclusionType)
    {
        var pageObjectSelectionResult = selectionPipeline.LastResult.FindPageObjectResult<IPageObjectSelectionResult>(pageObjectKey);
        
        if (pageObjectSelectionResult == null)
        {
            yield break;
        }
        
        var selectedNodes = selectionInspector.GetSelectedNodes(pageObjectSelectionResult);
        
        // The branch is taken only when MaybeExclusive holds a value and that value is a
        // SeriesLabelAnnotation; any other outcome yields nothing.
        var maybeAnnotation = selectedNodes.Select(x => x.Current.Annotation).Distinct().MaybeExclusive();
        if (maybeAnnotation is { HasValue: true, Value: SeriesLabelAnnotation })
        {
            var labelPath = selectedNodes.FirstOrDefault(a => a.Current.Annotation is SeriesLabelAnnotation);
            // Nothing is yielded when no node carries the label annotation directly.
            if (labelPath == null)
            {
                yield break;
            }

            var filters = new List<IFilter>();
            SuggestionScore suggestionScore = new(1.0, SuggestionPriority.Prefer);
            
            // These distinct counts decide which extra filters apply. Null counts as its own
            // value, so a mix of nodes with and without a category gives 2 and the category filter
            // is skipped.
            var distinctPlotCategoryAnnotations = selectedNodes.Select(n => n.GetClosestAnnotationOfType<PlotCategoryAnnotation>()).Distinct().Count();
            var distinctSeriesAnnotations = selectedNodes.Select(n => n.GetClosestAnnotationOfType<IPlotSeriesAnnotation>()).Distinct().Count();
            if (pageObjectSelectionResult.PageObjectResult is ChartObjectResult chartObjectResult)
            {
                if (distinctPlotCategoryAnnotations == 1)
                {
                    var plotCategoryAnnotation = labelPath.GetClosestAnnotationOfType<PlotCategoryAnnotation>();
                    if (plotCategoryAnnotation != null)
                    {
                        //if there is only one shared category annotation, first available can be safely selected
                        var categoryResult = chartObjectResult.Structure.Categories.GetByStructureKey(plotCategoryAnnotation.StructureDimensionKey);
                        string name = GetNameFromCellContent(chartObjectResult, categoryResult.DataKey);
                        var categoryFilter = Filters.CategoryFilter.Create(categoryResult.StructureKey, name);
                        filters.Add(categoryFilter);
                    }
                }
                
                if (distinctSeriesAnnotations == 1)
                {
                    var seriesAnnotation = labelPath.GetClosestAnnotationOfType<IPlotSeriesAnnotation>();
                    if (seriesAnnotation != null)
                    {
                        // Series results are searched across all plot definitions, and the first
                        // one whose key equals the annotation's key supplies the name; if none
                        // matches, no series filter is added.
                        var seriesResult = chartObjectResult.PlotDefinitions
                            .SelectMany(x => x.Series)
                            .OfType<SeriesResult>()
                            .FirstOrDefault(x => x.Key == seriesAnnotation.Key);

                        if (seriesResult != null)
                        {
                            string name = seriesResult.Name.ToPlainText();
                            var seriesFilter = Filters.SeriesFilter.Create(seriesResult.Key, name);
                            filters.Add(seriesFilter);
                        }
                    }
                }
            }

            // SeriesLabelFilter is appended after the category and series filters. The yield break
            // stops the plain label suggestion below from also being returned.
            if (filters.Count > 0)
            {
                filters.Add(Filters.SeriesLabelFilter.Default);
                yield return new FilterSuggestion(
                    filters.ToImmutableArray(), 
                    ImmutableArray<IFilter>.Empty,
                    suggestionScore,
                    "Selected series labels",
                    AbstractIcons.TableArray,
                    "Selection",
                    ImmutableArray<string>.Empty);
                yield break;
            }

            // Reached when neither a category nor a series filter applied, which includes every
            // non-chart result.
            yield return FilterSuggestion.CreateSimple(Filters.SeriesLabelFilter.Default, inclusionType, suggestionScore);
        }
    }
}
