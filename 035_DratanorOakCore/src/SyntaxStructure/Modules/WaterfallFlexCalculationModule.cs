/*
 * Finds the nearest baseline category to the right or left of a given category in the global
 * waterfall data, and averages the start values of connectors. FindClosestBaseCategory gets the
 * data from the calculation collection and locates the category by its dimension key. It then
 * walks outward by index until CategoryIsBaseline holds and returns the plot category enclosing
 * that category's first stacklet.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Modules;

public static class WaterfallFlexCalculationModule
{

	#region  Public Methods 

	public static SyntaxNodePath<PlotCategoryAnnotation>? FindClosestBaseCategory([SuppressMessage("ReSharper", "SuggestBaseTypeForParameter")] SyntaxNodePath<PlotCategoryAnnotation> categoryPath, ISyntaxAmbientContext context, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations, bool toRight)
	{
		var propertyResolver = new SyntaxPropertyResolver(properties, context, calculations);
		var result = calculations.GetCalculation(WaterfallDataGlobalCalculation.Instance, propertyResolver);

		if (result.Categories.IsEmpty)
			return null;

		var index = result.Categories.FirstOrDefault(x => x.CategoryKey == categoryPath.Annotation.StructureDimensionKey)?.CategoryIndex;

		var lastStart = result.Categories[0];
		var lastEnd = result.Categories[^1];

		if (!index.HasValue)
			return null;

		if (toRight)
		{
			// Categories is indexed by CategoryIndex values, so the loop expects indices to match
			// list positions. The starting category itself is skipped.
			for (var i = index.Value + 1; i <= lastEnd.CategoryIndex; i++)
			{
				var category = result.Categories[i];
				if (CategoryIsBaseline(category, result.FlowDirection))
					return category.Stacklets.FirstOrDefault()?.NodePath.GetClosest<PlotCategoryAnnotation>();
			}
		}
		else
		{
			for (var i = index.Value - 1; i >= lastStart.CategoryIndex; i--)
			{
				var category = result.Categories[i];
				if (CategoryIsBaseline(category, result.FlowDirection))
					return category.Stacklets.FirstOrDefault()?.NodePath.GetClosest<PlotCategoryAnnotation>();
			}
		}

		return null;
	}

	public static double FindMiddleFromValue(this IEnumerable<WaterfallConnectorData> connectorsOnSameTarget)
	{
		// Returns the midpoint of the range of from-values: 2, 5 and 8 give (8 + 2) / 2 = 5.
		var (min, max) = connectorsOnSameTarget.Select(x => x.FromValue).MinMax();
		return (max + min) / 2;
	}
	#endregion

	#region  Private Methods 

	private static bool CategoryIsBaseline(WaterfallStackData category, ChartFlowDirection flowDirection)
	{
		// A category is a baseline if any stacklet is forced to base. It is also a baseline if its
		// base value is close to 0 and no connector, in the current flow direction, targets its
		// stack base.
		if (category.Stacklets.Any(x => x.HasForceToBase)) return true;
		var comparisonTarget = new WaterfallAtStackBase(category.CategoryKey);
		if (category.BaseValue.IsCloseTo(0) && !category.Connectors.Any(x => x.Definition.GetToTarget(flowDirection).IsSameAs(comparisonTarget)))
		{
			return true;
		}

		return false;
	}
	#endregion
}
