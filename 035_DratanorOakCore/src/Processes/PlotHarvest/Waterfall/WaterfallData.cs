/*
 * Holds the waterfall run stacks built from harvested category data and answers queries over them:
 * the overall value range, which stack holds a segment, and every connector. Analyze runs the
 * builder to create it.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Processes.PlotHarvest.Modules;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.PlotHarvest.Waterfall;

public sealed class WaterfallData
{
	public static WaterfallData Analyze(ImmutableArray<WaterfallFlexPlotHarvestModule.WaterfallCategoryData> data)
	{
		return new WaterfallData(WaterfallRunCollectionBuilder.FromCategoryData(data));
	}

	public WaterfallData(ImmutableList<WaterfallRunStack> runStacks)
	{
		RunStacks = runStacks;
	}

	public ImmutableList<WaterfallRunStack> RunStacks { get; }

	/// <summary>
	/// The seed is (0, 0), so the range always includes zero: stacks spanning 3 to 8 and -2 to 5
	/// give (-2, 8), and no stacks give (0, 0).
	/// </summary>
	public (double Minimum, double Maximum) CalculateMinMax() => RunStacks.Aggregate((Minimum: 0d, Maximum: 0d), (global, x) =>
	{
		var minimum = x.ValueAtBottom();
		var maximum = x.ValueAtTop();

		return (Minimum: Math.Min(global.Minimum, minimum),
				Maximum: Math.Max(global.Maximum, maximum));
	});

	public WaterfallRunStack FindRunStack(IWaterfallInteractionTarget target)
	{
		return FindRunStack(target.Key);
	}

	public WaterfallRunStack FindRunStack(WaterfallSegmentKey key)
	{
		// Yields null if no stack contains the key.
		return RunStacks.FirstOrDefault(x => x.ContainsTarget(key));
	}

	public IEnumerable<WaterfallConnectorData> GetAllConnectors()
	{
		return RunStacks.SelectMany(x => x.GetConnectors());
	}
}
