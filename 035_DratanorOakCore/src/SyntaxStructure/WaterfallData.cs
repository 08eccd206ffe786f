/*
 * Accumulates waterfall stack data per category immutably, while indexing connectors by the
 * category they end in. Create groups the connectors by the category key of each definition's
 * to-target for the flow direction, and it starts with no categories. Analyze is called for each
 * stack structure in turn. It gives the stack the connectors ending at its category plus the data
 * so far, and returns a new WaterfallData with the result appended. The accumulated categories
 * then yield the value range and let a stack be found by interaction target.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class WaterfallData
{
	private readonly ImmutableDictionary<StructureDimensionKey, ImmutableArray<WaterfallConnectorStructure>> _endCategoryToConnectors;

	public static WaterfallData Empty => Create(ImmutableArray<WaterfallConnectorStructure>.Empty, ChartFlowDirection.LeftToRight);

	public static WaterfallData Create(
		ImmutableArray<WaterfallConnectorStructure> connectors,
		ChartFlowDirection flowDirection)
	{
		var categories = ImmutableList<WaterfallStackData>.Empty;
		var endCategoryToConnectors = BuildConnectorDictionary(connectors, flowDirection);

		return new WaterfallData(categories, endCategoryToConnectors, flowDirection);
	}

	private WaterfallData(
		ImmutableList<WaterfallStackData> categories,
		ImmutableDictionary<StructureDimensionKey, ImmutableArray<WaterfallConnectorStructure>> endCategoryToConnectors,
		ChartFlowDirection flowDirection)
	{
		Categories = categories;
		_endCategoryToConnectors = endCategoryToConnectors;
		FlowDirection = flowDirection;
	}

	public ImmutableList<WaterfallStackData> Categories { get; }

	public ChartFlowDirection FlowDirection { get; }

	private static ImmutableDictionary<StructureDimensionKey, ImmutableArray<WaterfallConnectorStructure>> BuildConnectorDictionary(
		ImmutableArray<WaterfallConnectorStructure> connectors,
		ChartFlowDirection flowDirection)
	{
		return connectors
			.GroupBy(x => x.Definition.GetToTarget(flowDirection).CategoryKey)
			.ToImmutableDictionary(
				x => x.Key,
				x => x.ToImmutableArray());
	}

	public WaterfallData Analyze(WaterfallStackStructure data)
	{
		var connectors = _endCategoryToConnectors.TryGetValue(data.CategoryKey, out var value)
			? value
			: ImmutableArray<WaterfallConnectorStructure>.Empty;
		var categoryData = data.Analyze(this, connectors, FlowDirection);

		return new WaterfallData(Categories.Add(categoryData), _endCategoryToConnectors, FlowDirection);
	}

	public (double Min, double Max) CalculateMinMax()
	{
		// The fold starts at (0, 0), so zero always lies within the range. For example, stacks
		// spanning 5..12 and -3..4 give (-3, 12), and a lone stack spanning 5..12 gives (0, 12).
		return Categories
			.Aggregate((Min: 0d, Max: 0d), (global, x) =>
			{
				var bottom = x.ValueAtBottom();
				var top = x.ValueAtTop();
				return (Min: Math.Min(global.Min, bottom), Max: Math.Max(global.Max, top));
			});
	}

	public WaterfallStackData? FindStack(IWaterfallInteractionTarget target)
	{
		return Categories.FirstOrDefault(x => x.CategoryKey == target.CategoryKey);
	}
}
