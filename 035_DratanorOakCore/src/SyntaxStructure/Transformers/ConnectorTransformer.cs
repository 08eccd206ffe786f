/*
 * Adds connector nodes to each plot cross, one for each series that has a value in one category
 * and again in a later category of the same plot vector. Transform gathers this producer's stacked
 * plot categories grouped by vector index and this producer's plot crosses keyed by vector index.
 * TransformConnectors then pairs each group with its cross, builds the connectors, appends them
 * plus one cross-level auxiliary node to the cross, and swaps the rebuilt cross into the root's
 * children. Connectors whose resolved visibility is false are dropped before they are attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Modification.Contexts;

namespace Dratanor.Oak.Core.SyntaxStructure.Transformers;

public sealed record ConnectorTransformer(
    ISyntaxNodeProducer Producer,
    ModifierAuxiliaryKey AuxiliaryKey,
    ChartDirection ChartDirection)
    : ISyntaxTreeTransformer
{
    public SyntaxNode Transform(SyntaxNode rootNode, ISyntaxNodeSelector selector, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        var rootPath = new SyntaxNodePath(rootNode);

        var stackedPlotCategoryNodes = GetVectorCategories(rootPath);

        var plotCrossByVectorIndex = new Dictionary<int, SyntaxNodePath<PlotCrossAnnotation>>();
        // TryAdd keeps the first cross found for a vector index; any later cross with the same
        // index gets no connectors.
        foreach (var plotCrossPath in rootPath.GetDirectDescendents<PlotCrossAnnotation>())
            if (plotCrossPath.Annotation.Producer.Equals(Producer))
                plotCrossByVectorIndex.TryAdd(plotCrossPath.Annotation.VectorIndex, plotCrossPath);

        return TransformConnectors(rootNode, stackedPlotCategoryNodes, plotCrossByVectorIndex, propertyResolver);
    }
    
    /// <summary>
    /// Drops categories from other producers, nulls and those without a vector index. Categories
    /// are grouped by index, and GroupBy keeps source order inside each group, which
    /// CreateConnectorNodes relies on to find the "next" category.
    /// </summary>
    private IEnumerable<IGrouping<int, SyntaxNodePath<IStackedPlotSyntaxAnnotation>>> GetVectorCategories(SyntaxNodePath rootPath)
    {
        var categoryNodes = rootPath.GetFirstDescendents<IStackedPlotSyntaxAnnotation>()
            .Where(x => x.Annotation.Producer.Equals(Producer))
            .ExceptNulls();

        return categoryNodes
            .Select(x => (x.GetPlotVectorIndex(), x))
            .Where(x => x.Item1.HasValue)
            .GroupBy(x => x.Item1!.Value, x => x.x);
    }
    
    private SyntaxNode TransformConnectors(
        SyntaxNode rootNode,
        IEnumerable<IGrouping<int, SyntaxNodePath<IStackedPlotSyntaxAnnotation>>> categories,
        Dictionary<int, SyntaxNodePath<PlotCrossAnnotation>> plotCrossByVectorIndex, 
        ISyntaxPropertyResolver propertyResolver)
    {
        // Iterate categories by plot cross
        foreach (var category in categories)
        {
            var vectorIndex = category.Key;
            
            // A category group whose vector index has no matching cross is skipped and produces
            // nothing.
            if (plotCrossByVectorIndex.TryGetValue(vectorIndex, out var plotCrossNodePath))
            {
                // ToArray runs the lazy iterator once, so visibility is resolved a single time per
                // connector.
                var connectorNodes = CreateConnectorNodes(plotCrossNodePath, category, propertyResolver).ToArray();
                
                // One cross-level auxiliary node is added even when no connectors were produced.
                var connectorAuxNode = new SyntaxNode(new ConnectorCrossPlotAuxiliaryAnnotation(Producer, AuxiliaryKey, ChartDirection));

                var crossNode = plotCrossNodePath.Current;
                
                var transformedCrossNode = crossNode.WithChildren(crossNode.Children.AddRange(connectorNodes));
                transformedCrossNode = transformedCrossNode.WithChildren(transformedCrossNode.Children.Add(connectorAuxNode));
                
                // rootNode is reassigned, so each later replacement builds on the crosses already
                // rebuilt.
                rootNode = rootNode.WithChildren(rootNode.Children.Replace(crossNode, transformedCrossNode));
            }
        }

        return rootNode;
    }

    /// <summary>
    /// A series counts as having a value only when its resolved data text is a single NumberRun
    /// inline. Empty or mixed text does not count.
    /// </summary>
    private static bool SeriesHasValues(SyntaxNodePath<IPlotSeriesAnnotation> seriesNodePath, ISyntaxPropertyResolver propertyResolver)
    {
        var data = propertyResolver.ResolveValue<Text, DataProperty>(seriesNodePath);
        return data.IsSingleInline<NumberRun>(out _);
    }
    
    private readonly record struct CategoryData(StructureDimensionKey? CategoryKey, HashSet<SeriesKey> SeriesWithValue);

    /// <summary>
    /// Returns the key of the first later category containing the series, even when that key is
    /// null. A keyless category therefore ends the search instead of being skipped, and no
    /// connector is made.
    /// </summary>
    private static StructureDimensionKey? GetNextCategoryForSeries(SeriesKey seriesKey, int categoryIndex, List<CategoryData> seriesValuesByCategoryIndex)
    {
        for (int j = categoryIndex + 1; j < seriesValuesByCategoryIndex.Count; j++)
        {
            var entry = seriesValuesByCategoryIndex[j];
            if (entry.SeriesWithValue.Contains(seriesKey))
                return entry.CategoryKey;
        }

        return null;
    }

    private IEnumerable<SyntaxNode> CreateConnectorNodes(
        SyntaxNodePath<PlotCrossAnnotation> plotCrossNodePath,
        IEnumerable<SyntaxNodePath<IStackedPlotSyntaxAnnotation>> categoryNodes,
        ISyntaxPropertyResolver propertyResolver)
    {
        // Generate all the pairs of connected series
        var seriesValuesByCategoryIndex = new List<CategoryData>();

        foreach (var categoryPath in categoryNodes)
        {
            var categoryKey = categoryPath.GetPlotCategoryKey();

            // Get all series that have values in this category
            HashSet<SeriesKey> seriesWithValue = [];
            // The set does not keep insertion order, so connectors within one category come out in
            // no defined series order.
            foreach (var seriesPath in categoryPath.GetFirstDescendents<IPlotSeriesAnnotation>())
            {
                var seriesKey = seriesPath.Annotation.Key;
                if (SeriesHasValues(seriesPath, propertyResolver))
                    seriesWithValue.Add(seriesKey);
            }

            seriesValuesByCategoryIndex.Add(new CategoryData(categoryKey, seriesWithValue));
        }

        // The last category only ends connectors and never starts one, and an empty list skips the
        // loop. Example: A{s1,s2}, B{s2}, C{s1} gives s1 A→C (B is passed over), s2 A→B, and
        // nothing from B.
        for (int i = 0; i < seriesValuesByCategoryIndex.Count - 1; i++)
        {
            var entry = seriesValuesByCategoryIndex[i];

            // Categories without a key start no connectors, but they still occupy a position in
            // the list.
            if (entry.CategoryKey.HasValue)
                foreach (var seriesKey in entry.SeriesWithValue)
                {
                    var nextCategoryKey = GetNextCategoryForSeries(seriesKey, i, seriesValuesByCategoryIndex);
                    if (nextCategoryKey.HasValue)
                    {
                        var startDataPointKey = new DataPointKey(entry.CategoryKey.Value, seriesKey);
                        var endDataPointKey = new DataPointKey(nextCategoryKey.Value, seriesKey);

                        var connectorNode = new SyntaxNode(new ConnectorAuxiliaryAnnotation(Producer, AuxiliaryKey, startDataPointKey, endDataPointKey, ChartDirection));

                        // Visibility is resolved for the connector on a path under the plot cross,
                        // before the connector is attached to the tree.
                        if (propertyResolver.ResolveValue<bool, VisibilityProperty>(plotCrossNodePath.TraverseFakeChild(connectorNode)))
                            yield return connectorNode;
                    }
                }
        }
    }
}
