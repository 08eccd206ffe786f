using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Modification.Contexts;

namespace Dratanor.Oak.Core.SyntaxStructure.Transformers;

/// <summary>
/// Transforms a syntax tree by generating connector data for Waterfall charts.
/// For each pair of adjacent categories with values within a series, produces a connector node
/// referencing both categories, and adds it together with an auxiliary node to the series' PlotCross.
/// </summary>
public sealed record WaterfallConnectorTransformer(ISyntaxNodeProducer Producer, ModifierAuxiliaryKey AuxiliaryKey, ChartDirection ChartDirection) : ISyntaxTreeTransformer
{
	/// <summary>
	/// Transforms the given syntax tree by finding Waterfall category nodes grouped by vector
	/// index, and generating connector data for each pair of adjacent categories.
	/// </summary>
	/// <param name="rootNode">The root node of the tree to transform.</param>
	/// <param name="selector">The selector that identifies the container nodes to transform.</param>
	/// <param name="ambientContext">The ambient context for contextual information.</param>
	/// <param name="propertyResolver">The property resolver for resolving properties.</param>
	/// <returns>The transformed root node.</returns>
	public SyntaxNode Transform(SyntaxNode rootNode, ISyntaxNodeSelector selector, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
	{
		// The selector parameter is not used; every PlotCross and waterfall category whose
		// producer equals this transformer's producer is affected.
		SyntaxNodePath rootPath = new(rootNode);
		var categories = GetVectorCategories(rootPath);

		// Keyed by vector index; if two PlotCross nodes share an index, TryAdd keeps the first one
		// found and later ones get no connectors.
		var plotCrossByVectorIndex = new Dictionary<Int32, SyntaxNodePath<PlotCrossAnnotation>>();
		foreach (var plotCrossPath in rootPath.GetDirectDescendents<PlotCrossAnnotation>())
		{
			if (plotCrossPath.Annotation.Producer.Equals(Producer))
			{
				plotCrossByVectorIndex.TryAdd(plotCrossPath.Annotation.VectorIndex, plotCrossPath);
			}
		}

		// Series whose vector index has no PlotCross entry are skipped without connectors.
		return TransformConnectors(rootNode, categories, plotCrossByVectorIndex, propertyResolver);
	}

	/// <summary>
	/// Gets the waterfall category paths, grouped by vector index (series).
	/// </summary>
	private IEnumerable<IGrouping<Int32, SyntaxNodePath<WaterfallPlotSyntaxAnnotation>>> GetVectorCategories(SyntaxNodePath rootPath) =>
		rootPath
			.GetFirstDescendents<WaterfallPlotSyntaxAnnotation>()
			.Where(x => x.Annotation.Producer.Equals(Producer))
			.ExceptNulls()
			.Select(x => (VectorIndex: x.GetPlotVectorIndex(), Node: x))
			.Where(x => x.VectorIndex != null)
			.GroupBy(x => x.VectorIndex!.Value, x => x.Node);

	/// <summary>
	/// Adds the connector nodes and an auxiliary node to the PlotCross node of each vector index.
	/// </summary>
	private SyntaxNode TransformConnectors(
		SyntaxNode rootNode,
		IEnumerable<IGrouping<Int32, SyntaxNodePath<WaterfallPlotSyntaxAnnotation>>> categories,
		Dictionary<Int32, SyntaxNodePath<PlotCrossAnnotation>> plotCrossByVectorIndex,
		ISyntaxPropertyResolver propertyResolver)
	{
		foreach (var clusterVectorIndexCategories in categories)
		{
			Int32 vectorIndex = clusterVectorIndexCategories.Key;

			if (plotCrossByVectorIndex.TryGetValue(vectorIndex, out var plotCrossNodePath))
			{
				var clusterConnectorNodes = CreateConnectorNodes(plotCrossNodePath, clusterVectorIndexCategories, propertyResolver);

				// Create an auxiliary node that holds connector data.
				SyntaxNode auxiliaryNode = new(new ConnectorCrossPlotAuxiliaryAnnotation(Producer, AuxiliaryKey, ChartDirection));

				// Only direct children of the root are replaced, so the PlotCross must be a direct
				// child of the root.
				SyntaxNode plotCrossCurrent = plotCrossNodePath.Current;
				// Connectors come first and the auxiliary node last, so the auxiliary node always
				// follows every connector of its series.
				SyntaxNode modifiedPlotCross = plotCrossCurrent.WithChildren(plotCrossCurrent.Children.AddRange(clusterConnectorNodes));
				modifiedPlotCross = modifiedPlotCross.WithChildren(modifiedPlotCross.Children.Add(auxiliaryNode));

				// The root is rebuilt once per series, and each new root feeds the next pass; the
				// match is found by node reference in the current children.
				rootNode = rootNode.WithChildren(rootNode.Children.Replace(plotCrossCurrent, modifiedPlotCross));
			}
		}

		return rootNode;
	}

	/// <summary>
	/// Checks whether a category has a single-inline number value in any of its series.
	/// </summary>
	private static bool CategoryHasValues(SyntaxNodePath<WaterfallPlotSyntaxAnnotation> categoryNodePath, ISyntaxPropertyResolver propertyResolver) =>
		categoryNodePath.GetFirstDescendents<IPlotSeriesAnnotation>()
			.Any(x =>
			{
				// Only a value that resolves to a single number run counts; null, text or mixed
				// runs leave the category empty.
				var v = propertyResolver.ResolveValue<Text, DataProperty>(x);
				return v is not null && v.IsSingleInline<NumberRun>(out _);
			});

	/// <summary>
	/// Creates connector nodes between adjacent non-empty categories in the given cluster.
	/// </summary>
	private IEnumerable<SyntaxNode> CreateConnectorNodes(
		SyntaxNodePath<PlotCrossAnnotation> plotCrossNodePath,
		IEnumerable<SyntaxNodePath<WaterfallPlotSyntaxAnnotation>> categoryNodes,
		ISyntaxPropertyResolver propertyResolver)
	{
		// The pair is built from valid categories only. For valid categories A, B, C the
		// connectors are A→B and B→C, each end reused as the next start.
		DataPointKey? from = null;
		DataPointKey? to = null;

		foreach (var categoryNodePath in categoryNodes)
		{
			var categoryKey = categoryNodePath.GetPlotCategoryKey();
			// Categories with no key or no numeric value are skipped, so a connector can bridge a
			// gap, for example A→C when B is empty.
			if (categoryKey is not { } catKey || !CategoryHasValues(categoryNodePath, propertyResolver))
				continue;

			if (from is null)
			{
				from = new DataPointKey(catKey, null);
				continue;
			}

			if (to is null)
			{
				to = new DataPointKey(catKey, null);

				SyntaxNode connectorNode = new(new ConnectorAuxiliaryAnnotation(Producer, AuxiliaryKey, from, to, ChartDirection));
				// Visibility is resolved as if the connector were already a child of the
				// PlotCross, so property rules aimed there apply; hidden connectors are dropped
				// but still advance the chain.
				if (propertyResolver.ResolveValue<Boolean, VisibilityProperty>(plotCrossNodePath.TraverseFakeChild(connectorNode)))
				{
					yield return connectorNode;
				}

				// The end becomes the next start, so consecutive connectors share a category.
				from = to;
				to = null;
			}
		}
	}
}
