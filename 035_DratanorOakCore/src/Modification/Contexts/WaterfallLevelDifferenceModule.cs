/*
 * Works out the two values that a level-difference annotation on a waterfall chart spans. It
 * gathers the waterfall category nodes reachable from the path's root and orders them by category
 * index along the flow direction. It then folds them into a running series in which each
 * accumulated entry is built from the previous one plus its own category data. The annotation's
 * From and To targets are each looked up in that series to give a stacked value.
 */
using System.Linq;
using System.Collections.Generic;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes.PlotHarvest.Modules;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.PlotRendering;

namespace Dratanor.Oak.Core.Modification.Contexts {
	public static class WaterfallLevelDifferenceModule {
		public static (double from, double to)? CalculateValues(LevelDifferenceAuxiliaryAnnotation auxiliaryAnnotation, SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations) {
			var categories = WaterfallPlotModule.GetWaterfallCategoryNodes(path.GetRoot(), path);
			var firstCategory = categories.FirstOrDefault();
			// With no waterfall categories there is nothing to measure, so the whole result is
			// null rather than a pair of zeros.
			if (firstCategory == null) {
				return null;
			}

			var direction = WaterfallPlotModule.GetFlowDirection(ambientContext, categories, firstCategory.NodePath.Annotation);
			// For right-to-left flow the index is negated, so categories come out highest index
			// first. For example, indices 0, 1, 2 get sort keys 0, -1, -2 and are ordered 2, 1, 0.
			var series = from x in categories
				orderby direction switch {
					ChartFlowDirection.RightToLeft => -x.CategoryIndex,
					_ => (int?)x.CategoryIndex,
				}
				select x;

			var resolver = new SyntaxPropertyResolver(properties, ambientContext, calculations);
			// Scan starts from null, so the first category is built with no predecessor, and each
			// later one receives the entry built just before it. Nulls are dropped, and Memoize
			// keeps the chain from being rebuilt for the two lookups below.
			var sumSeries = series
				.Scan(null as WaterfallPlotModule.WaterfallAccumulateCategorySeries, (sumCategory, waterfallCategory) => BuildCategory(sumCategory, waterfallCategory, resolver))
				.ExceptNulls().Memoize();

			var from = GetWaterfallStackedValue(auxiliaryAnnotation.From, sumSeries);
			var to = GetWaterfallStackedValue(auxiliaryAnnotation.To, sumSeries);

			return (from, to);
		}

		private static WaterfallPlotModule.WaterfallAccumulateCategorySeries BuildCategory(
			WaterfallPlotModule.WaterfallAccumulateCategorySeries last,
			WaterfallPlotModule.WaterfallCategoryNode categoryNode,
			ISyntaxPropertyResolver resolver
		) {
			var currentLength = WaterfallPlotModule.GetCategoryData(categoryNode.NodePath, categoryNode.NodePath.Annotation, resolver);
			return new WaterfallPlotModule.WaterfallAccumulateCategorySeries(last, categoryNode.CategoryKey, currentLength);
		}

		private static double GetWaterfallStackedValue(IInteractionTarget target, IEnumerable<WaterfallPlotModule.WaterfallAccumulateCategorySeries> categorySeriesData) {
			WaterfallPlotModule.WaterfallAccumulateCategorySeries GetCategory(Dratanor.Oak.Core.Tables.StructureDimensionKey structureDimensionKey) {
				// First throws if no accumulated entry has the requested category key.
				return categorySeriesData.First(x => x.CategoryKey == structureDimensionKey);
			}

			// Zero is returned for AtZero, for any target that is not a category target, and for
			// category targets of a kind not matched below.
			if (target is AtZero || target is not ICategoryTarget) {
				return 0.0;
			}

			// Each stack target reads one measure from its category's accumulated entry: a single
			// series' segment, or the stack's top, bottom or net.
			return target switch {
				AtSegment segment => GetCategory(segment.Category).AtSeries(segment.Series),
				AtStackTop top => GetCategory(top.Category).Top,
				AtStackBottom bottom => GetCategory(bottom.Category).Bottom,
				AtStackNet net => GetCategory(net.Category).Net,
				_ => 0
				};
		}
	}
}
