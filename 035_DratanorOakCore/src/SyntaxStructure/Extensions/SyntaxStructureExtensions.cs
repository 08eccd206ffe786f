/*
 * Answers three questions about one value axis of a syntax package result by running selectors
 * over it: whether an axis break annotation sits among the axis's descendants, whether the axis is
 * its own logical axis, and whether the visible-axis selector matches anything.
 */
using System.Linq;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;

namespace Dratanor.Oak.Core.SyntaxStructure.Extensions;

public static class SyntaxStructureExtensions
{
	#region  Public Methods 

	public static bool HasAxisBreak(this ISyntaxPackageResult result, ValueAxisKey valueAxisKey)
	{
		var breakAnnotations = result.FindBySelector(new DescendantsOfSelector(new ValueAxisSelector(valueAxisKey))).Select(x => x.Current.Annotation);
		return breakAnnotations.Any(x => x is AxisBreakAnnotation);
	}

	public static bool IsValueAxisLogical(this ISyntaxPackageResult result, ValueAxisKey valueAxisKey)
	{
		var path = result.FindBySelector(new ValueAxisSelector(valueAxisKey)).FirstOrDefault();
		// Only the first match is checked. An axis that is not found, or whose node carries
		// another annotation type, counts as not logical.
		if (path?.Current.Annotation is not ValueAxisAnnotation valueAxis)
			return false;

		return valueAxis.LogicalValueAxisKey == valueAxis.ValueAxisKey;
	}

	public static bool IsValueAxisVisible(this ISyntaxPackageResult result, ValueAxisKey valueAxisKey)
	{
		var path = result.FindBySelector(new ValueAxisVisibleSelector(valueAxisKey));

		return path.Any();
	}

	#endregion
}
