/*
 * Turns harvested waterfall category data into run stacks, one category at a time and in order.
 * Each category's stacklets are split into runs at every stacklet without glue. Each run becomes a
 * stack whose connectors are resolved against stacks from earlier categories. Stacks of the same
 * category whose value ranges overlap are then merged. The accumulated list lives in one field
 * between calls, so category order matters.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Processes.PlotHarvest.Modules;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.PlotHarvest.Waterfall;

/// <summary>
/// StartValue is the source stack's value at the connector's From target, as returned by ValueAt.
/// </summary>
public sealed record WaterfallConnectorResult(WaterfallConnectorData Data, double? StartValue);

public sealed class WaterfallRunCollectionBuilder
{
	public static ImmutableList<WaterfallRunStack> FromCategoryData(ImmutableArray<WaterfallFlexPlotHarvestModule.WaterfallCategoryData> data)
	{
		var builder = new WaterfallRunCollectionBuilder();

		foreach (var category in data)
			builder.Add(category);

		return builder.ToImmutable();
	}

	private ImmutableList<WaterfallRunStack> _runStacks = ImmutableList<WaterfallRunStack>.Empty;

	private void Add(WaterfallFlexPlotHarvestModule.WaterfallCategoryData category)
	{
		int startIndex = 0;

		List<WaterfallRunStack> candidates = new List<WaterfallRunStack>();

		while (category.Stacklets.Length > startIndex)
		{
			int endIndex = FindEndIndex(category, startIndex);

			var stacklets = Slice(category.Stacklets, startIndex, endIndex);

			// Only stacks from earlier categories are searched, so a connector whose source lies
			// in this or a later category makes FindSourceStack throw.
			var connectorResults = CalculateConnectors(_runStacks, stacklets);

			var runStack = WaterfallRunStack.CreateDefault(category.CategoryKey, category.CategoryIndex, stacklets, connectorResults,
				category.PositiveSumLabel, category.NegativeSumLabel);

			candidates.Add(runStack);

			startIndex = endIndex + 1;
		}

		var finalStacks = MergeOverlappingStacks(candidates);

		_runStacks = _runStacks.AddRange(finalStacks);
	}

	private static ImmutableArray<WaterfallConnectorResult> CalculateConnectors(ImmutableList<WaterfallRunStack> runStacks, ImmutableArray<WaterfallFlexPlotHarvestModule.WaterfallStackletData> stacklets)
	{
		return stacklets
			.SelectMany(x => x.Connectors)
			.Select(x => ToConnectorResult(x, runStacks))
			.ToImmutableArray();
	}

	private static int FindEndIndex(WaterfallFlexPlotHarvestModule.WaterfallCategoryData category, int startIndex)
	{
		var endIndex = startIndex;

		// Extends the run while the next stacklet has glue; glue flags false, true, true, false,
		// true give runs 0..2 and 3..4.
		while (endIndex < category.Stacklets.Length - 1)
		{
			if (category.Stacklets[endIndex + 1].HasGlue == false)
				break;

			endIndex++;
		}

		return endIndex;
	}

	private static WaterfallRunStack FindSourceStack(WaterfallConnectorData connectorData, ImmutableList<WaterfallRunStack> runStacks)
	{
		IWaterfallInteractionTarget source = connectorData.Definition.From;

		// First throws if no stack in the From key's category holds its series.
		var result = runStacks.First(x => x.CategoryKey == source.Key.CategoryKey
		     && x.Stacklets.Any(y => y.SeriesKey == source.Key.SeriesKey));

		return result;
	}

	private static ImmutableArray<WaterfallRunStack> MergeConsecutiveElements(ImmutableArray<WaterfallRunStack> input, int firstIndex)
	{
		// firstIndex + 1 must also be in range, hence the upper bound Length - 2.
		if (firstIndex < 0 || firstIndex > input.Length - 2)
			throw new ArgumentOutOfRangeException(nameof(firstIndex), $"Must be within the valid range of the array elements. Length = [{input.Length}], FirstIndex = [{firstIndex}]");

		// Capacity is exactly one less than the input, which MoveToImmutable requires.
		var builder = ImmutableArray.CreateBuilder<WaterfallRunStack>(input.Length - 1);

		for (int i = 0; i < firstIndex; i++)
			builder.Add(input[i]);

		// The merged stack keeps every other property of the lower element and only gains the
		// stacklets of the next one.
		var merger = input[firstIndex] with
		{
			Stacklets = input[firstIndex].Stacklets.AddRange(input[firstIndex+1].Stacklets)
		};

		builder.Add(merger);

		for (int i = firstIndex + 2; i < input.Length; i++)
			builder.Add(input[i]);

		var result = builder.MoveToImmutable();

		return result;
	}

	private static IEnumerable<WaterfallRunStack> MergeOverlappingStacks(List<WaterfallRunStack> candidates)
	{
		// Can just return the input if the number of candidates is zero or one.
		if (candidates.Count <= 1)
			return candidates;

		// Sorting by bottom value lets overlaps be found by comparing neighbours only.
		ImmutableArray<WaterfallRunStack> sortedArray = candidates.OrderBy(x => x.ValueAtBottom()).ToImmutableArray();

		// Each pass merges at most one pair and rescans, so n candidates take at most n - 1
		// merging passes.
		while (TryMergeOverlappingStacks(sortedArray, out sortedArray))
		{
			// Just keep doing this until it returns false.
		}

		return sortedArray;
	}

	private static ImmutableArray<WaterfallFlexPlotHarvestModule.WaterfallStackletData> Slice(ImmutableArray<WaterfallFlexPlotHarvestModule.WaterfallStackletData> stacklets, int startIndex, int endIndex)
	{
		// Returns the input itself when the run spans all stacklets, avoiding a copy.
		if (startIndex == 0 && endIndex == stacklets.Length - 1)
			return stacklets;

		var builder = ImmutableArray.CreateBuilder<WaterfallFlexPlotHarvestModule.WaterfallStackletData>(endIndex - startIndex + 1);

		for (int i = startIndex; i <= endIndex; i++)
			builder.Add(stacklets[i]);

		var result = builder.MoveToImmutable();

		return result;
	}

	private static WaterfallConnectorResult ToConnectorResult(WaterfallConnectorData connectorData, ImmutableList<WaterfallRunStack> runStacks)
	{
		var sourceStack = FindSourceStack(connectorData, runStacks);

		var startValue = sourceStack.ValueAt(connectorData.Definition.From);

		return new WaterfallConnectorResult(connectorData, startValue);
	}

	private ImmutableList<WaterfallRunStack> ToImmutable() => _runStacks;

	private static bool TryMergeOverlappingStacks(ImmutableArray<WaterfallRunStack> input, out ImmutableArray<WaterfallRunStack> output)
	{
		bool hasChange = false;

		output = input;

		if (input.Length > 1)
		{
			WaterfallRunStack? last = input[0];

			for (int i = 1; i < input.Length; i++)
			{
				var current = input[i];

				// Touching ranges count as overlapping: a stack from 0 to 3 and one starting at 3
				// merge.
				if (current.ValueAtBottom() <= last.ValueAtTop())
				{
					output = MergeConsecutiveElements(input, i - 1);
					hasChange = true;
					break;
				}
				else
				{
					last = current;
				}
			}
		}

		return hasChange;
	}
}
