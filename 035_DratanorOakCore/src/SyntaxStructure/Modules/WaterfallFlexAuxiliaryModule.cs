/*
 * Computes auxiliary annotation endpoints from already built WaterfallData instead of walking
 * syntax nodes. Level-difference endpoints depend on the kind of target, while value-jump
 * endpoints and the stacked CAGR result use the net value of the named categories. Categories are
 * matched by key, and the first match wins.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Dratanor.Library;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Processes.PlotHarvest.Modules;
using Dratanor.Oak.Core.Processes.PlotHarvest.Waterfall;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Modules;

namespace Dratanor.Oak.Core.SyntaxStructure.Modules;

public static class WaterfallFlexAuxiliaryModule
{
	#region  Public Methods 

	public static (double From, double To)? CalculateLDIValues(WaterfallData result, LevelDifferenceAuxiliaryAnnotation auxiliaryAnnotation)
	{
		var fromValue = GetWaterfallLDIValue(auxiliaryAnnotation.From, result);
		var toValue = GetWaterfallLDIValue(auxiliaryAnnotation.To, result);
		return (fromValue, toValue);

	}

	public static ICagrCalculationResult? CalculateStackedCagrResult(WaterfallData result, StackedCagrAuxiliaryAnnotation auxiliaryAnnotation)
	{
		var from = GetCategoryValueAndIndex(auxiliaryAnnotation.FromCategory, result);
		var to = GetCategoryValueAndIndex(auxiliaryAnnotation.ToCategory, result);
		// Value jumps fall back to 0, but a CAGR needs both categories, so either one missing
		// gives null. The category indices go to CalculationModule along with the net values.
		if (from is null || to is null) return null;
		return CalculationModule.CalculateCagrResult(from.Value.value, to.Value.value, from.Value.index, to.Value.index);
	}

	public static (double From, double To)? CalculateValueJumpValues(WaterfallData result, StackedValueJumpAuxiliaryAnnotation auxiliaryAnnotation)
	{
		var fromValue = GetCategoryValue(auxiliaryAnnotation.FromCategory, result);
		var toValue = GetCategoryValue(auxiliaryAnnotation.ToCategory, result);
		return (fromValue, toValue);
	}

	#endregion

	#region  Private Methods 

	private static (double value, int index)? GetCategoryValueAndIndex(StructureDimensionKey categoryKey, WaterfallData data)
	{
		var categoryData = data.Categories.FirstOrDefault(x => x.CategoryKey == categoryKey);
		if (categoryData is null) return null;
		return (categoryData.ValueAtNet(), categoryData.CategoryIndex);
	}

	private static double GetCategoryValue(StructureDimensionKey categoryKey, WaterfallData data)
	{
		var categoryData = data.Categories.FirstOrDefault(x => x.CategoryKey == categoryKey);
		if (categoryData is null) return 0d;
		return categoryData.ValueAtNet();
	}

	/// <summary>
	/// Uses the same dispatch as the syntax-based variant, but a segment target reads its value
	/// with inclusive segment calculation, and a missing segment value becomes 0 through
	/// GetValueOrDefault.
	/// </summary>
	private static double GetWaterfallLDIValue(IInteractionTarget target, WaterfallData result) => target
		is not AtZero and ICategoryTarget categoryTarget
		? result.Categories.FirstOrDefault(x => x.CategoryKey == categoryTarget.Category) is { } categoryData ? categoryTarget is AtSegment segment ? categoryData.ValueAtSeries(segment.Series, WaterfallSegmentValueCalculation.Inclusive).GetValueOrDefault() : categoryTarget is AtStackTop ? categoryData.ValueAtTop() : categoryTarget is AtStackBottom ? categoryData.ValueAtBottom() : categoryTarget is AtStackNet ? categoryData.ValueAtNet() : 0d : 0d : 0d;
	#endregion
}
