/*
 * Computes the two endpoint values that level-difference and value-jump auxiliary annotations on a
 * waterfall chart point to. Both public methods gather the waterfall category nodes reachable from
 * the label's path and order them by category index, reversed for right-to-left flow. They then
 * fold those nodes with Scan into a sequence of accumulated category series, each built from the
 * previous one and that category's data. Endpoints are looked up in that sequence by category key.
 * An unmatched key gives 0, and no categories at all give null.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Processes.PlotHarvest.Modules;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure.Modules;

[SuppressMessage("ReSharper", "InconsistentNaming")]
public static class WaterfallAuxiliaryModule
{
	#region  Public Methods 

	public static (double From, double To)? CalculateLDIValues(LevelDifferenceAuxiliaryAnnotation auxiliaryAnnotation, SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
	{
		var root = path.GetRoot();
		var waterfallCategoryNodes = WaterfallPlotModule.GetWaterfallCategoryNodes(root, path);
		// The first category node also supplies the annotation used to decide flow direction. With
		// no categories there is nothing to measure, so the method returns null.
		var labelAnnotationSyntaxNodePath = waterfallCategoryNodes.FirstOrDefault();
		if (labelAnnotationSyntaxNodePath is null) return null;
		var direction = WaterfallPlotModule.GetFlowDirection(ambientContext, waterfallCategoryNodes, labelAnnotationSyntaxNodePath.NodePath.Annotation);
		// Negating the index reverses the order when the direction is RightToLeft, so categories
		// with indices 0, 1 and 2 are folded as 2, 1, 0.
		var maybeOrderedPaths = waterfallCategoryNodes.OrderBy(x => direction == ChartFlowDirection.RightToLeft ? -x.CategoryIndex : x.CategoryIndex);
		var propertyResolver = new SyntaxPropertyResolver(properties, ambientContext, calculations);
		// Each step hands the previous accumulated series to BuildCategory, so every entry is
		// built on top of the one before it in this order.
		var categorySeries = maybeOrderedPaths.Scan(default(WaterfallPlotModule.WaterfallAccumulateCategorySeries), (sumCategory, waterfallCategory) => BuildCategory(sumCategory, waterfallCategory, propertyResolver));
		var categorySeriesData = categorySeries.ExceptNulls().Memoize();
		var fromValue = GetWaterfallLDIValue(auxiliaryAnnotation.From, categorySeriesData);
		var toValue = GetWaterfallLDIValue(auxiliaryAnnotation.To, categorySeriesData);
		return (fromValue, toValue);
	}

	/// <summary>
	/// Follows the same steps as CalculateLDIValues, but both ends are read as the stack top of the
	/// named from and to categories.
	/// </summary>
	public static (double From, double To)? CalculateValueJumpValues(StackedValueJumpAuxiliaryAnnotation auxiliaryAnnotation, SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
	{
		var root = path.GetRoot();
		var waterfallCategoryNodes = WaterfallPlotModule.GetWaterfallCategoryNodes(root, path);
		var labelAnnotationSyntaxNodePath = waterfallCategoryNodes.FirstOrDefault();
		if (labelAnnotationSyntaxNodePath is null) return null;
		var direction = WaterfallPlotModule.GetFlowDirection(ambientContext, waterfallCategoryNodes, labelAnnotationSyntaxNodePath.NodePath.Annotation);
		var maybeOrderedPaths = waterfallCategoryNodes.OrderBy(x => direction == ChartFlowDirection.RightToLeft ? -x.CategoryIndex : x.CategoryIndex);
		var propertyResolver = new SyntaxPropertyResolver(properties, ambientContext, calculations);
		var categorySeries = maybeOrderedPaths.Scan(default(WaterfallPlotModule.WaterfallAccumulateCategorySeries), (sumCategory, waterfallCategory) => BuildCategory(sumCategory, waterfallCategory, propertyResolver));
		var categorySeriesData = categorySeries.ExceptNulls().Memoize();
		var fromValue = GetWaterfallValueJumpValue(auxiliaryAnnotation.FromCategory, categorySeriesData);
		var toValue = GetWaterfallValueJumpValue(auxiliaryAnnotation.ToCategory, categorySeriesData);
		return (fromValue, toValue);
	}

	#endregion

	#region  Private Methods 

	/// <summary>
	/// Reads this category's data through the resolver and wraps it, with the previous accumulated
	/// series and the category key, into the next accumulated series.
	/// </summary>
	private static WaterfallPlotModule.WaterfallAccumulateCategorySeries BuildCategory(WaterfallPlotModule.WaterfallAccumulateCategorySeries last, WaterfallPlotModule.WaterfallCategoryNode categoryNode,ISyntaxPropertyResolver resolver)
	{
		var data = WaterfallPlotModule.GetCategoryData(categoryNode.NodePath, categoryNode.NodePath.Annotation, resolver);
		return new WaterfallPlotModule.WaterfallAccumulateCategorySeries(last, categoryNode.CategoryKey, data);
	}

	/// <summary>
	/// AtZero, targets that are not category targets and categories missing from the series all
	/// give 0. Otherwise a segment target reads that series' value, and stack top, bottom or net
	/// read the matching figure; any other category target gives 0.
	/// </summary>
	private static double GetWaterfallLDIValue(IInteractionTarget target, IEnumerable<WaterfallPlotModule.WaterfallAccumulateCategorySeries> categorySeriesData) => target
		is not AtZero and ICategoryTarget categoryTarget
		? categorySeriesData.FirstOrDefault(x => x.CategoryKey == categoryTarget.Category) is { } categoryData ? categoryTarget is AtSegment segment ? categoryData.AtSeries(segment.Series) : categoryTarget is AtStackTop ? categoryData.Top : categoryTarget is AtStackBottom ? categoryData.Bottom : categoryTarget is AtStackNet ? categoryData.Net : 0d : 0d : 0d;

	/// <summary>
	/// The first series with a matching key wins, and an unknown key yields 0 rather than failing.
	/// </summary>
	private static double GetWaterfallValueJumpValue(StructureDimensionKey categoryKey, IEnumerable<WaterfallPlotModule.WaterfallAccumulateCategorySeries> categorySeriesData)
	{
		var categoryData = categorySeriesData.FirstOrDefault(x => x.CategoryKey == categoryKey);
		if (categoryData is null) return 0d;
		return categoryData.Top;
	}
	#endregion
}
