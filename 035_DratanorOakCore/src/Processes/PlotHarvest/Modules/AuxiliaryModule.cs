/*
 * Turns the auxiliary annotations under a plot's cross node into positioned auxiliary objects for
 * rendering: CAGR arrows, value jumps, level differences, connectors and value lines.
 * HarvestAuxiliaries walks those annotations and passes each to HarvestCategoricalAuxiliary, which
 * picks a Create method by annotation type. Each Create method scans the harvested plot nodes to
 * turn the annotation's category and series keys into indices, reads z-order, fill and line
 * thickness from the property resolver, and builds an optional label. An auxiliary whose ends
 * cannot be located yields null and is dropped, so a key that matches no plot node costs only that
 * auxiliary. The ConvertCore and Convert helpers map interaction targets and placements to UI
 * forms in the same index space.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.Tables;
using Grunt.Chromatics;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Modules;

namespace Dratanor.Oak.Core.Processes.PlotHarvest.Modules
{
    public static class AuxiliaryModule
    {
        /// <summary>
        /// Resolves both ends of a segment target: the category through IndexOfCategory and the
        /// series through IndexOfSeries. A miss on either returns null rather than a partial
        /// target. For example, a category found at column 2 and a series at position 1 of its plot
        /// node gives AtSegmentUI(2, 1).
        /// </summary>
        public static AtSegmentUI? ConvertCore(this AtSegment source, IEnumerable<PlotHarvesterPlotNode> plotNodes)
        {
            var categoryIndex = IndexOfCategory(source.Category, plotNodes);
            if (categoryIndex == null) { return null; }

            var seriesIndex = IndexOfSeries(source.Series, plotNodes);
            if (seriesIndex == null) { return null; }

            return new AtSegmentUI(categoryIndex.Value, seriesIndex.Value);
        }

        /// <summary>
        /// The stack-bottom, stack-net, stack-top and zero targets carry only a category, so they
        /// need just the category index and return null when the category key matches no plot node.
        /// </summary>
        public static AtStackBottomUI? ConvertCore(this AtStackBottom source, IEnumerable<PlotHarvesterPlotNode> plotNodes)
        {
            var categoryIndex = IndexOfCategory(source.Category, plotNodes);
            if (categoryIndex == null) { return null; }

            return new AtStackBottomUI(categoryIndex.Value);
        }

        public static AtStackNetUI? ConvertCore(this AtStackNet source, IEnumerable<PlotHarvesterPlotNode> plotNodes)
        {
            var categoryIndex = IndexOfCategory(source.Category, plotNodes);
            if (categoryIndex == null) { return null; }

            return new AtStackNetUI(categoryIndex.Value);
        }

        public static AtStackTopUI? ConvertCore(this AtStackTop source, IEnumerable<PlotHarvesterPlotNode> plotNodes)
        {
            var categoryIndex = IndexOfCategory(source.Category, plotNodes);
            if (categoryIndex == null) { return null; }

            return new AtStackTopUI(categoryIndex.Value);
        }

        /// <summary>
        /// Same category-only lookup as the stack targets; the index is a column or a row depending
        /// on the plot node's chart direction.
        /// </summary>
        public static AtZeroUI? ConvertCore(this AtZero source, IEnumerable<PlotHarvesterPlotNode> plotNodes)
        {
            var categoryIndex = IndexOfCategory(source.Category, plotNodes);
            if (categoryIndex == null) { return null; }

            return new AtZeroUI(categoryIndex.Value);
        }

        /// <summary>
        /// Dispatches on the concrete target type to the matching ConvertCore. Each arm can still
        /// yield null when its key is not found, which is why CreateLevelDifferenceAuxiliary tests
        /// the result for null. A target type not listed here throws NotImplementedException
        /// instead of being skipped.
        /// </summary>
        public static IInteractionTargetUI Convert(this IInteractionTarget source, IEnumerable<PlotHarvesterPlotNode> plotNodes)
        {
            return source switch
            {
                AtSegment at => at.ConvertCore(plotNodes),
                AtZero at => at.ConvertCore(plotNodes),
                AtStackTop at => at.ConvertCore(plotNodes),
                AtStackBottom at => at.ConvertCore(plotNodes),
                AtStackNet at => at.ConvertCore(plotNodes),
                _ => throw new NotImplementedException($"Unsupported type: {source.GetType()}")
            };
        }

        /// <summary>
        /// Entry point for categorical auxiliaries. With no cross node there is nothing to search,
        /// so the result is empty. Only the first descendants of auxiliary type under the cross
        /// node are visited. The cross node's plot kind is passed down so that a clustered value
        /// jump on a line plot gets the line variant.
        /// </summary>
        public static ImmutableArray<IPlotAuxiliary> HarvestAuxiliaries(
            ICategoryAxisDefinition categoryAxisDefinition,
            IEnumerable<PlotHarvesterPlotNode> plotNodes,
            SyntaxTreeRenderer syntaxTreeRenderer,
            ISyntaxPropertyResolver properties,
            ISyntaxPackageResult syntaxPackageResult,
            PlotHarvesterCrossNode? plotCrossNode)
        {
            if (plotCrossNode == null) { return ImmutableArray<IPlotAuxiliary>.Empty; }

            // ExceptNulls removes auxiliaries whose keys could not be resolved. An annotation type
            // unknown to HarvestCategoricalAuxiliary throws NotSupportedException, and that
            // exception propagates out of the whole harvest.
            return plotCrossNode.NodePath
                .GetFirstDescendents<IAuxiliarySyntaxAnnotation>()
                .Select(o => HarvestCategoricalAuxiliary(
                    o,
                    categoryAxisDefinition,
                    syntaxTreeRenderer,
                    properties,
                    syntaxPackageResult,
                    plotCrossNode.NodePath.Annotation.PlotKind,
                    plotNodes))
                .ExceptNulls()
                .ToImmutableArray();
        }

        /// <summary>
        /// Computes the CAGR of a stacked chart between two categories by summing all series in
        /// each category's plot node. If either category is absent, null is returned and no
        /// auxiliary is created. When both category values yield dates, the growth period comes
        /// from those dates; otherwise CalculationModule works from the two category indices.
        /// </summary>
        private static ICagrCalculationResult? CalculateStackedCagr(
            IEnumerable<PlotHarvesterPlotNode> plotNodes,
            StackedCagrAuxiliaryAnnotation annotation,
            ICategoryAxisDefinition categoryAxisDefinition,
            ISyntaxPropertyResolver properties)
        {
            SyntaxNodePath<IPlotSyntaxAnnotation>? fromNodePath = null;
            SyntaxNodePath<IPlotSyntaxAnnotation>? toNodePath = null;

            // Both ends are found in one pass. Each path is set only while it is still null, so
            // the first plot node with a matching key wins and later ones are ignored.
            foreach (var plotNode in plotNodes)
            {
                var nodeCategoryKey = plotNode.CategoryKey;

                if (fromNodePath == null && nodeCategoryKey == annotation.FromCategory)
                {
                    fromNodePath = plotNode.NodePath;
                }

                if (toNodePath == null && nodeCategoryKey == annotation.ToCategory)
                {
                    toNodePath = plotNode.NodePath;
                }
            }

            if (toNodePath == null || fromNodePath == null)
            {
                return null;
            }

            var fromSeriesNodes = fromNodePath.NodePath.GetFirstDescendents<IPlotSeriesAnnotation>();
            var toSeriesNodes = toNodePath.NodePath.GetFirstDescendents<IPlotSeriesAnnotation>();
            var fromSum = GetPlotSeriesDataValuesAsNumberSum(fromSeriesNodes, properties);
            var toSum = GetPlotSeriesDataValuesAsNumberSum(toSeriesNodes, properties);
            // A node path without a category index falls back to 0. That 0 is used to read the
            // first category value and is also stored as the index in the result.
            var fromIndex = fromNodePath.GetPlotCategoryIndex() ?? 0;
            var toIndex = toNodePath.GetPlotCategoryIndex() ?? 0;
            // GetCategoryValue returns empty text for an index outside the axis, so such an index
            // carries empty text into the date reading below.
            var fromCategoryValue = GetCategoryValue(categoryAxisDefinition, fromIndex);
            var toCategoryValue = GetCategoryValue(categoryAxisDefinition, toIndex);

            // A missing start or end sum still yields a result, a NoValues error, so a label can
            // show the error.
            if (fromSum == null || toSum == null)
            {
                return new CagrErrorCalculationResult(CagrCalculationError.NoValues, fromIndex, toIndex);
            }

            // If either category value does not yield a date, the index-based overload at the end
            // is used instead of the date period.
            var fromDate = CalculationModule.DateFromData(fromCategoryValue);
            var toDate = CalculationModule.DateFromData(toCategoryValue);

            if (fromDate != null && toDate != null)
            {
                // The period runs from the start category's date to the end category's date, in
                // that order.
                var period = new Library.DateTimePeriod(fromDate.Value, toDate.Value);
                return CalculationModule.CalculateCagrResult(fromSum.Value, toSum ?? 0, period, fromIndex, toIndex);
            }

            return CalculationModule.CalculateCagrResult(fromSum.Value, toSum ?? 0, fromIndex, toIndex);
        }

        /// <summary>
        /// Converts an after-category placement to its UI form using the category's column or row
        /// index. Returns null when the category key matches no plot node.
        /// </summary>
        private static AfterCategoryLevelDifferencePlacementUI? ConvertAfterCategory(AfterCategoryLevelDifferencePlacement source, IEnumerable<PlotHarvesterPlotNode> plotNodes)
        {
            var categoryIndex = IndexOfCategory(source.Category, plotNodes);
            if (categoryIndex == null) { return null; }

            return new AfterCategoryLevelDifferencePlacementUI(categoryIndex.Value);
        }

        /// <summary>
        /// Placement counterpart of the interaction-target Convert. A standard placement maps to
        /// Near or Far without looking at plot nodes, while an after-category placement needs a
        /// category lookup. Any other placement type throws NotImplementedException.
        /// </summary>
        private static ILevelDifferencePlacementUI? Convert(ILevelDifferencePlacement source, IEnumerable<PlotHarvesterPlotNode> plotNodes)
        {
            return source switch
            {
                StandardLevelDifferencePlacement standard => standard.ConvertStandard(),
                AfterCategoryLevelDifferencePlacement afterCategory => ConvertAfterCategory(afterCategory, plotNodes),
                _ => throw new NotImplementedException($"Unsupported type: {source.GetType()}")
            };
        }

        /// <summary>
        /// Only IsNear equal to false selects Far; any other value selects Near.
        /// </summary>
        private static StandardLevelDifferencePlacementUI? ConvertStandard(this StandardLevelDifferencePlacement placement)
        {
            if (placement.IsNear == false) { return StandardLevelDifferencePlacementUI.Far; }
            return StandardLevelDifferencePlacementUI.Near;
        }

        /// <summary>
        /// Builds the CAGR arrow from one series in one category to a series in another category of
        /// a clustered chart. All four indices are needed; if any category or series key is not
        /// found, null is returned. Series names come from the ambient context only when both
        /// series references validate, so the result has both names or neither.
        /// </summary>
        private static ClusteredCagrAuxiliary? CreateClusteredCagrAuxiliary(
            SyntaxNodePath<IAuxiliarySyntaxAnnotation> nodePath,
            ICategoryAxisDefinition categoryAxisDefinition,
            SyntaxTreeRenderer syntaxTreeRenderer,
            ISyntaxPropertyResolver properties,
            ISyntaxPackageResult syntaxPackageResult,
            IEnumerable<PlotHarvesterPlotNode> plotNodes)
        {
            if (nodePath.Annotation is not ClusteredCagrAuxiliaryAnnotation annotation) { return null; }

            int? fromCategory = null;
            int? toCategory = null;
            int? fromSeries = null;
            int? toSeries = null;

            SyntaxNodePath<IPlotSeriesAnnotation>? fromSeriesNodePath = null;
            SyntaxNodePath<IPlotSeriesAnnotation>? toSeriesNodePath = null;

            // One pass finds all four indices. The category index is the plot node's ColumnIndex
            // for a horizontal chart and its RowIndex for any other direction. This differs from
            // IndexOfCategory, where a direction other than horizontal or vertical gives null.
            foreach (var plotNode in plotNodes)
            {
                var categoryKey = plotNode.CategoryKey;
                var categoryIndex = plotNode.NodePath.Annotation.ChartDirection == ChartDirection.Horizontal ? plotNode.ColumnIndex : plotNode.RowIndex;

                if (categoryKey != null)
                {
                    if (fromCategory == null && categoryKey == annotation.FromCategory)
                    {
                        fromCategory = categoryIndex;
                    }

                    if (toCategory == null && categoryKey == annotation.ToCategory)
                    {
                        toCategory = categoryIndex;
                    }
                }

                // The series index restarts at 0 in each plot node, so it is a position among that
                // category's series, not a global index. For example, if the FromCategory node has
                // series A, B, C and FromSeries is B, fromSeries becomes 1. A B in another
                // category does not count, because the category key must match as well.
                var seriesIndex = 0;
                foreach (var series in plotNode.NodePath.GetFirstDescendents<IPlotSeriesAnnotation>())
                {
                    if (fromSeries == null && categoryKey == annotation.FromCategory && series.Annotation.Key == annotation.FromSeries)
                    {
                        fromSeries = seriesIndex;
                        // The series node path is kept next to the index because the CAGR data
                        // value is read from that exact series node further down.
                        fromSeriesNodePath = series;
                    }

                    if (toSeries == null && categoryKey == annotation.ToCategory && series.Annotation.Key == annotation.ToSeries)
                    {
                        toSeries = seriesIndex;
                        toSeriesNodePath = series;
                    }

                    seriesIndex++;
                }
            }

            if (fromCategory == null || toCategory == null || fromSeries == null || toSeries == null) { return null; }

            var fromSeriesReference = syntaxPackageResult.AmbientContext.ValidateExternalReference<SeriesKey, SeriesDefinition>(annotation.FromSeries);
            var toSeriesReference = syntaxPackageResult.AmbientContext.ValidateExternalReference<SeriesKey, SeriesDefinition>(annotation.ToSeries);
            // Empty text is the fallback when either reference fails validation, so one name is
            // never shown without the other.
            var fromSeriesName = Dratanor.Data.Infrastructure.Text.Empty;
            var toSeriesName = Dratanor.Data.Infrastructure.Text.Empty;
            if (fromSeriesReference && toSeriesReference)
            {
                var fromSeriesDefinition = syntaxPackageResult.AmbientContext.ResolveExternalReference<SeriesKey, SeriesDefinition>(annotation.FromSeries);
                var toSeriesDefinition = syntaxPackageResult.AmbientContext.ResolveExternalReference<SeriesKey, SeriesDefinition>(annotation.ToSeries);
                fromSeriesName = fromSeriesDefinition.SeriesName.Value;
                toSeriesName = toSeriesDefinition.SeriesName.Value;
            }

            var fromCategoryValue = GetCategoryValue(categoryAxisDefinition, fromCategory.Value);
            var toCategoryValue = GetCategoryValue(categoryAxisDefinition, toCategory.Value);
            // A series whose data value is not numeric gives a null value, which is passed to
            // CalculateClusteredCagr as is.
            var fromValue = fromSeriesNodePath == null ? null : properties.GetDataValueAsNumber(fromSeriesNodePath)?.Value;
            var toValue = toSeriesNodePath == null ? null : properties.GetDataValueAsNumber(toSeriesNodePath)?.Value;

            var result = CalculationModule.CalculateClusteredCagr(
                new CalculationModule.CategoryData(fromCategory.Value, fromCategoryValue),
                new CalculationModule.SeriesData(fromSeries.Value, fromSeriesName),
                new CalculationModule.CategoryData(toCategory.Value, toCategoryValue),
                new CalculationModule.SeriesData(toSeries.Value, toSeriesName),
                fromValue,
                toValue);

            // The label is optional. Without a direct AuxiliaryLabelAnnotation child the auxiliary
            // has no label; when the child exists, the label text is built from the CAGR result.
            var auxiliaryLabelNodePath = nodePath.GetDirectDescendents<AuxiliaryLabelAnnotation>().FirstOrDefault();
            var auxiliaryLabel = auxiliaryLabelNodePath?.Pipe(a => ChartLabelModule.CreateCagrLabel(a, result, syntaxTreeRenderer, properties));
            var zOrder = properties.ResolveValue<int, ZOrderProperty>(nodePath);
            var fillValue = properties.ResolveValue<Color, FillProperty>(nodePath);
            var lineThickness = properties.ResolveValue<double, LineThicknessProperty>(nodePath);
            // The map-based CAGR flag comes from the first plot configuration annotation under the
            // tree root and defaults to false when there is none.
            var isMapBased = nodePath.GetRoot().GetFirstDescendents<IPlotConfigurationAnnotation>().FirstOrDefault()?.Annotation.PlotConfiguration.ArrangeMapBasedCagrPosition ?? false;

            return new ClusteredCagrAuxiliary(nodePath, auxiliaryLabel, zOrder, fromCategory.Value, toCategory.Value, fromSeries.Value, toSeries.Value, fillValue, lineThickness, isMapBased);
        }

        /// <summary>
        /// Builds a value-jump arrow between two series in two categories of a non-line clustered
        /// plot. The search is the same four-index scan as in CreateClusteredCagrAuxiliary, but no
        /// data values are read. The indices alone place the arrow, and any label is a rounded
        /// auxiliary label.
        /// </summary>
        private static ClusteredValueJumpAuxiliary? CreateClusteredValueJumpAuxiliary(
            SyntaxNodePath<IAuxiliarySyntaxAnnotation> nodepath,
            SyntaxTreeRenderer syntaxTreeRenderer,
            ISyntaxPropertyResolver properties,
            IEnumerable<PlotHarvesterPlotNode> plotNodes)
        {
            if (nodepath.Annotation is not ClusteredValueJumpAuxiliaryAnnotation annotation) { return null; }

            int? fromCategoryIndex = null;
            int? toCategoryIndex = null;
            int? fromSeriesIndex = null;
            int? toSeriesIndex = null;

            foreach (var plotNode in plotNodes)
            {
                var categoryKey = plotNode.CategoryKey;
                var categoryIndex = plotNode.NodePath.Annotation.ChartDirection == ChartDirection.Horizontal ? plotNode.ColumnIndex : plotNode.RowIndex;

                if (categoryKey != null)
                {
                    if (fromCategoryIndex == null && categoryKey == annotation.FromCategory)
                    {
                        fromCategoryIndex = categoryIndex;
                    }

                    if (toCategoryIndex == null && categoryKey == annotation.ToCategory)
                    {
                        toCategoryIndex = categoryIndex;
                    }
                }

                var seriesIndex = 0;
                foreach (var series in plotNode.NodePath.GetFirstDescendents<IPlotSeriesAnnotation>())
                {
                    if (fromSeriesIndex == null && categoryKey == annotation.FromCategory && series.Annotation.Key == annotation.FromSeries)
                    {
                        fromSeriesIndex = seriesIndex;
                    }

                    if (toSeriesIndex == null && categoryKey == annotation.ToCategory && series.Annotation.Key == annotation.ToSeries)
                    {
                        toSeriesIndex = seriesIndex;
                    }

                    seriesIndex++;
                }
            }

            // All four indices must be found; a jump with a missing end is dropped.
            if (fromCategoryIndex == null || toCategoryIndex == null || fromSeriesIndex == null || toSeriesIndex == null) { return null; }

            var auxiliaryLabelNodePath = nodepath.GetDirectDescendents<AuxiliaryLabelAnnotation>().FirstOrDefault();
            var auxiliaryLabel = auxiliaryLabelNodePath?.Pipe(nodePath => ChartLabelModule.CreateRoundedAuxiliaryLabel(nodePath, syntaxTreeRenderer, properties));
            var zOrder = properties.ResolveValue<int, ZOrderProperty>(nodepath);
            var fillValue = properties.ResolveValue<Color, FillProperty>(nodepath);
            var lineThickness = properties.ResolveValue<double, LineThicknessProperty>(nodepath);

            return new ClusteredValueJumpAuxiliary(
                nodepath, auxiliaryLabel, zOrder, fromCategoryIndex.Value, toCategoryIndex.Value, fromSeriesIndex.Value, toSeriesIndex.Value, fillValue, lineThickness);
        }

        /// <summary>
        /// Builds a connector line between two category positions, with optional series positions.
        /// Unlike the other Create methods, it resolves its styling before checking the annotation
        /// type, so those lookups run even when null is returned.
        /// </summary>
        private static ConnectorAuxiliary? CreateConnectorAuxiliary(
            SyntaxNodePath<IAuxiliarySyntaxAnnotation> nodePath,
            ISyntaxPropertyResolver properties,
            IEnumerable<PlotHarvesterPlotNode> plotNodes)
        {
            var fillValue = properties.ResolveValue<Color, FillProperty>(nodePath);
            var zOrder = properties.ResolveValue<int, ZOrderProperty>(nodePath);
            var lineThickness = properties.ResolveValue<double, LineThicknessProperty>(nodePath);
            var line = properties.ResolveValue<Line, LineProperty>(nodePath);

            if (nodePath.Annotation is not ConnectorAuxiliaryAnnotation annotation) { return null; }

            var fromSeriesKey = annotation.FromKey.SeriesKey;
            var toSeriesKey = annotation.ToKey.SeriesKey;

            int? fromCategoryIndex = null;
            int? toCategoryIndex = null;

            int? fromSeriesIndex = null;
            int? toSeriesIndex = null;

            // Category matches require a non-null category key on the plot node, and the category
            // index follows the chart direction as elsewhere in this class.
            foreach (var plotNode in plotNodes)
            {
                var categoryKey = plotNode.CategoryKey;
                var categoryIndex = plotNode.NodePath.Annotation.ChartDirection == ChartDirection.Horizontal ? plotNode.ColumnIndex : plotNode.RowIndex;

                if (categoryKey != null)
                {
                    if (fromCategoryIndex == null && categoryKey == annotation.FromKey.CategoryKey)
                    {
                        fromCategoryIndex = categoryIndex;
                    }

                    if (toCategoryIndex == null && categoryKey == annotation.ToKey.CategoryKey)
                    {
                        toCategoryIndex = categoryIndex;
                    }
                }

                // Series are matched by key alone, not by category, so the series index is that
                // key's position in the first plot node that contains it. A null series key in
                // FromKey or ToKey leaves that series index null.
                var seriesIndex = 0;
                foreach (var series in plotNode.NodePath.GetFirstDescendents<IPlotSeriesAnnotation>())
                {
                    if (fromSeriesIndex == null && fromSeriesKey != null && series.Annotation.Key == fromSeriesKey)
                    {
                        fromSeriesIndex = seriesIndex;
                    }

                    if (toSeriesIndex == null && toSeriesKey != null && series.Annotation.Key == toSeriesKey)
                    {
                        toSeriesIndex = seriesIndex;
                    }

                    seriesIndex++;
                }
            }

            // Only the category ends are required; series indices that were not found pass through
            // to ConnectorAuxiliary as null.
            if (fromCategoryIndex == null || toCategoryIndex == null)
            {
                return null;
            }

            return new ConnectorAuxiliary(nodePath, fromCategoryIndex.Value, fromSeriesIndex, toCategoryIndex.Value, toSeriesIndex, fillValue, zOrder, lineThickness, line);
        }

        /// <summary>
        /// Builds a level-difference bracket from two interaction targets and a placement. The
        /// targets and the placement go through the Convert helpers. The auxiliary is created only
        /// when all three resolve; otherwise null is returned.
        /// </summary>
        private static LevelDifferenceAuxiliary? CreateLevelDifferenceAuxiliary(
            SyntaxNodePath<IAuxiliarySyntaxAnnotation> nodePath,
            SyntaxTreeRenderer syntaxTreeRenderer,
            ISyntaxPropertyResolver properties,
            ISyntaxPackageResult syntaxPackageResult,
            IEnumerable<PlotHarvesterPlotNode> plotNodes)
        {
            if (nodePath.Annotation is not LevelDifferenceAuxiliaryAnnotation annotation) { return null; }

            SyntaxNodePath<AuxiliaryLabelAnnotation>? labelNodePath = nodePath.GetDirectDescendents<AuxiliaryLabelAnnotation>().FirstOrDefault();
            var auxiliaryLabel = labelNodePath?.Pipe(a => ChartLabelModule.CreateRoundedAuxiliaryLabel(a, syntaxTreeRenderer, properties));
            var zOrder = properties.ResolveValue<int, ZOrderProperty>(nodePath);
            var fillValue = properties.ResolveValue<Color, FillProperty>(nodePath);
            var lineThickness = properties.ResolveValue<double, LineThicknessProperty>(nodePath);
            // Smart placement is read from the closest plot configuration annotation and defaults
            // to false. The CAGR map-based flag, by contrast, reads the first such annotation
            // under the root.
            var smartPlacement = nodePath.GetClosestAnnotationOfType<IPlotConfigurationAnnotation>()?.PlotConfiguration.SmartLevelAuxiliaryPlacement ?? false;

            IInteractionTargetUI? from = annotation.From.Convert(plotNodes);
            IInteractionTargetUI? to = annotation.To.Convert(plotNodes);
            ILevelDifferencePlacementUI? placement = Convert(annotation.Placement, plotNodes);

            if (from != null && to != null && placement != null)
            {
                // The guide line colour is chosen by HighContrastValueResolver between the dark
                // and light variants of the automatic guide line colour, based on this node path
                // and the package result.
                var result = new LevelDifferenceAuxiliary(nodePath, auxiliaryLabel, zOrder, from, to, placement, fillValue, lineThickness, smartPlacement)
                {
                    GuideLineColor = HighContrastValueResolver.ResolveValue(nodePath, syntaxPackageResult, ChartConstants.AutomaticLevelDifferenceGuideLineColor.DarkColor, ChartConstants.AutomaticLevelDifferenceGuideLineColor.LightColor)
                };
                return result;
            }

            return null;
        }

        /// <summary>
        /// Line-plot counterpart of CreateClusteredValueJumpAuxiliary, chosen by
        /// HarvestCategoricalAuxiliary when the plot kind is LinePlot. It takes the same
        /// ClusteredValueJumpAuxiliaryAnnotation and runs the same four-index search; only the
        /// constructed type differs.
        /// </summary>
        private static LineValueJumpAuxiliary? CreateLineValueJumpAuxiliary(
            SyntaxNodePath<IAuxiliarySyntaxAnnotation> nodePath,
            SyntaxTreeRenderer syntaxTreeRenderer,
            ISyntaxPropertyResolver properties,
            IEnumerable<PlotHarvesterPlotNode> plotNodes)
        {
            if (nodePath.Annotation is not ClusteredValueJumpAuxiliaryAnnotation annotation) { return null; }

            int? fromCategoryIndex = null;
            int? toCategoryIndex = null;
            int? fromSeriesIndex = null;
            int? toSeriesIndex = null;

            foreach (var plotNode in plotNodes)
            {
                var categoryKey = plotNode.CategoryKey;
                var categoryIndex = plotNode.NodePath.Annotation.ChartDirection == ChartDirection.Horizontal ? plotNode.ColumnIndex : plotNode.RowIndex;

                if (categoryKey != null)
                {
                    if (fromCategoryIndex == null && categoryKey == annotation.FromCategory)
                    {
                        fromCategoryIndex = categoryIndex;
                    }

                    if (toCategoryIndex == null && categoryKey == annotation.ToCategory)
                    {
                        toCategoryIndex = categoryIndex;
                    }
                }

                var seriesIndex = 0;
                foreach (var series in plotNode.NodePath.GetFirstDescendents<IPlotSeriesAnnotation>())
                {
                    if (fromSeriesIndex == null && categoryKey == annotation.FromCategory && series.Annotation.Key == annotation.FromSeries)
                    {
                        fromSeriesIndex = seriesIndex;
                    }

                    if (toSeriesIndex == null && categoryKey == annotation.ToCategory && series.Annotation.Key == annotation.ToSeries)
                    {
                        toSeriesIndex = seriesIndex;
                    }

                    seriesIndex++;
                }
            }

            if (fromCategoryIndex == null || toCategoryIndex == null || fromSeriesIndex == null || toSeriesIndex == null) { return null; }

            var auxiliaryLabelNodePath = nodePath.GetDirectDescendents<AuxiliaryLabelAnnotation>().FirstOrDefault();
            var auxiliaryLabel = auxiliaryLabelNodePath?.Pipe(a => ChartLabelModule.CreateRoundedAuxiliaryLabel(a, syntaxTreeRenderer, properties));
            var zOrder = properties.ResolveValue<int, ZOrderProperty>(nodePath);
            var fillValue = properties.ResolveValue<Color, FillProperty>(nodePath);
            var lineThickness = properties.ResolveValue<double, LineThicknessProperty>(nodePath);

            return new LineValueJumpAuxiliary(
                nodePath, auxiliaryLabel, zOrder, fromCategoryIndex.Value, toCategoryIndex.Value, fromSeriesIndex.Value, toSeriesIndex.Value, fillValue, lineThickness);
        }

        /// <summary>
        /// Builds a stacked CAGR arrow. For a WaterfallFlex plot the result comes from the global
        /// waterfall calculation; otherwise it comes from summing series in CalculateStackedCagr. A
        /// null result produces no auxiliary.
        /// </summary>
        private static StackedCagrAuxiliary? CreateStackedCagrAuxiliary(
            SyntaxNodePath<IAuxiliarySyntaxAnnotation> nodePath,
            ICategoryAxisDefinition categoryAxisDefinition,
            SyntaxTreeRenderer syntaxTreeRenderer,
            ISyntaxPropertyResolver properties,
            ISyntaxPackageResult syntaxPackageResult,
            IEnumerable<PlotHarvesterPlotNode> plotNodes)
        {
            if (nodePath.Annotation is not StackedCagrAuxiliaryAnnotation annotation) { return null; }

            // The plot kind is read from this auxiliary's own node path, not taken from the cross
            // node's kind passed to HarvestCategoricalAuxiliary.
            var plotKind = nodePath.GetPlotKind();
            ICagrCalculationResult? result;
            if (plotKind == PlotKind.WaterfallFlex)
            {
                result = WaterfallFlexAuxiliaryModule.CalculateStackedCagrResult(
                    syntaxPackageResult.Calculations.GetCalculation(WaterfallDataGlobalCalculation.Instance, properties),
                    annotation);
            }
            else
            {
                result = CalculateStackedCagr(plotNodes, annotation, categoryAxisDefinition, properties);
            }

            if (result == null) { return null; }

            return StackedCagrAuxiliaryFromCalculationResult(result, syntaxTreeRenderer, nodePath, properties);
        }

        /// <summary>
        /// Builds a stacked value-jump arrow, which needs only the two category indices. Plot nodes
        /// without a category key are skipped outright, and the first plot node for each key wins.
        /// </summary>
        private static StackedValueJumpAuxiliary? CreateStackedValueJumpAuxiliary(
            SyntaxNodePath<IAuxiliarySyntaxAnnotation> nodepath,
            SyntaxTreeRenderer syntaxTreeRenderer,
            ISyntaxPropertyResolver properties,
            IEnumerable<PlotHarvesterPlotNode> plotNodes)
        {
            if (nodepath.Annotation is not StackedValueJumpAuxiliaryAnnotation annotation) { return null; }

            int? fromCategoryIndex = null;
            int? toCategoryIndex = null;

            foreach (var plotNode in plotNodes)
            {
                var categoryKey = plotNode.CategoryKey;
                if (categoryKey == null) { continue; }

                var categoryIndex = plotNode.NodePath.Annotation.ChartDirection == ChartDirection.Horizontal ? plotNode.ColumnIndex : plotNode.RowIndex;

                if (fromCategoryIndex == null && categoryKey == annotation.FromCategory)
                {
                    fromCategoryIndex = categoryIndex;
                }

                if (toCategoryIndex == null && categoryKey == annotation.ToCategory)
                {
                    toCategoryIndex = categoryIndex;
                }
            }

            // Both category ends are required; if either key matches no plot node the jump is
            // dropped.
            if (fromCategoryIndex == null || toCategoryIndex == null) { return null; }

            var auxiliaryLabelNodePath = nodepath.GetDirectDescendents<AuxiliaryLabelAnnotation>().FirstOrDefault();
            var auxiliaryLabel = auxiliaryLabelNodePath?.Pipe(nodePath => ChartLabelModule.CreateRoundedAuxiliaryLabel(nodePath, syntaxTreeRenderer, properties));
            var zOrder = properties.ResolveValue<int, ZOrderProperty>(nodepath);
            var fillValue = properties.ResolveValue<Color, FillProperty>(nodepath);
            var lineThickness = properties.ResolveValue<double, LineThicknessProperty>(nodepath);

            return new StackedValueJumpAuxiliary(
                nodepath, auxiliaryLabel, zOrder, fromCategoryIndex.Value, toCategoryIndex.Value, fillValue, lineThickness);
        }

        /// <summary>
        /// Collects only the value-line auxiliaries under the cross node. HarvestAuxiliaries also
        /// builds ValueLineAuxiliary objects from the same annotations through
        /// HarvestCategoricalAuxiliary. Both methods therefore yield value lines for the same nodes
        /// when called on the same cross node.
        /// </summary>
        public static ImmutableArray<ValueLineAuxiliary> HarvestValueLineAuxiliaries(
            PlotHarvesterCrossNode? plotCrossNode,
            SyntaxTreeRenderer syntaxTreeRenderer,
            ISyntaxPropertyResolver properties)
        {
            // As in HarvestAuxiliaries, no cross node means an empty result.
            if (plotCrossNode == null) { return ImmutableArray<ValueLineAuxiliary>.Empty; }

            return plotCrossNode.NodePath
                .GetFirstDescendents<IAuxiliarySyntaxAnnotation>()
                .Where(x => x.Annotation is ValueLineAuxiliaryAnnotation)
                .Select(x => CreateValueLineAuxiliary(x, syntaxTreeRenderer, properties))
                .ExceptNulls()
                .ToImmutableArray();
        }

        /// <summary>
        /// Builds a line at a fixed value taken from the node's data value. The data must be a
        /// single number run and finite; otherwise null is returned and the line is dropped.
        /// </summary>
        private static ValueLineAuxiliary? CreateValueLineAuxiliary(
            SyntaxNodePath<IAuxiliarySyntaxAnnotation> syntaxNodePath,
            SyntaxTreeRenderer syntaxTreeRenderer,
            ISyntaxPropertyResolver properties)
        {
            if (syntaxNodePath.Annotation is not ValueLineAuxiliaryAnnotation) { return null; }

            var content = properties.GetDataValue(syntaxNodePath);
            // Content that is not exactly one NumberRun inline, such as empty text or text with
            // several inlines, gives null here.
            var value = GetNumberRun(content)?.Pipe(x => x.Number.Value);
            // NaN and infinite values are filtered here, so the Finite validation below holds.
            if (value == null || value.Value.IsNaN() || double.IsInfinity(value.Value)) { return null; }

            var auxiliaryLabelNode = syntaxNodePath.GetDirectDescendents<AuxiliaryLabelAnnotation>().FirstOrDefault();
            var auxiliaryLabel = auxiliaryLabelNode?.Pipe(x => ChartLabelModule.CreateValueLineLabel(x, content, syntaxTreeRenderer, properties));
            var zOrder = properties.ResolveValue<int, ZOrderProperty>(syntaxNodePath);
            var fill = properties.ResolveValue<Color, FillProperty>(syntaxNodePath);
            var lineThickness = properties.ResolveValue<double, LineThicknessProperty>(syntaxNodePath);
            var line = properties.ResolveValue<Line, LineProperty>(syntaxNodePath);
            // The marker fill comes from a direct AuxiliaryFillGraphicsAnnotation child and falls
            // back to transparent when there is none.
            var markerFill = syntaxNodePath.GetDirectDescendents<AuxiliaryFillGraphicsAnnotation>().FirstOrDefault()
                ?.Pipe(x => properties.ResolveValue<Color, FillProperty>(x)) ?? Colors.Transparent;
            // The marker graphics child may be absent, in which case null is passed to
            // ResolveMarkerStyle.
            var markerStyle = ElementStyleModule.ResolveMarkerStyle(properties, syntaxNodePath.GetDirectDescendents<AuxiliaryMarkerGraphicsAnnotation>().FirstOrDefault());
            var labelNode = syntaxNodePath.GetDirectDescendents<AuxiliaryLabelAnnotation>().FirstOrDefault();
            // The number format is resolved only when a label child exists and stays null
            // otherwise.
            var numberFormat = labelNode?.Pipe(x => properties.ResolveValue<INumberFormat, NumberFormatProperty>(x));

            return new ValueLineAuxiliary(
                syntaxNodePath, Library.Validation.ValidateArgument(value.Value, "value", Library.Validation.DoubleValidation.Finite), auxiliaryLabel, zOrder, fill, lineThickness, line, markerFill, markerStyle.Kind, markerStyle.Fill, markerStyle.Width, markerStyle.Height, numberFormat);
        }

        /// <summary>
        /// Reads the text of the category at an index, for use in CAGR calculations. A plain axis
        /// returns its stored text, and a date axis wraps a non-null date into a DateTimeRun with
        /// the format string shown. An index at or past the axis length, a null date, or any other
        /// axis type gives empty text.
        /// </summary>
        private static Dratanor.Data.Infrastructure.Text GetCategoryValue(ICategoryAxisDefinition categoryAxisDefinition, int index)
        {
            switch (categoryAxisDefinition)
            {
                case CategoryAxisDefinition plainCategoryAxisDefinition:
                    if (index < plainCategoryAxisDefinition.CategoryValues.Length) { return plainCategoryAxisDefinition.CategoryValues[index]; }
                    break;
                case DateCategoryAxisDefinition dateCategoryAxisDefinition:
                    if (index < dateCategoryAxisDefinition.CategoryValues.Length && dateCategoryAxisDefinition.CategoryValues[index] != null)
                    {
                        // The cast to DateTime unwraps the stored value, which the null check just
                        // above has confirmed is present.
                        return Dratanor.Data.Infrastructure.Text.FromInline(Dratanor.Data.Infrastructure.DateTimeRun.Create((DateTime)dateCategoryAxisDefinition.CategoryValues[index], "yyyy-mm-dd", Dratanor.Data.Infrastructure.TextStyle.Empty));
                    }
                    break;
            }

            return Dratanor.Data.Infrastructure.Text.Empty;
        }

        /// <summary>
        /// Returns the number run only when the text consists of a single inline that is a
        /// NumberRun; any other shape yields null.
        /// </summary>
        private static Dratanor.Data.Infrastructure.NumberRun? GetNumberRun(Dratanor.Data.Infrastructure.Text content)
        {
            return content.IsSingleInline<Dratanor.Data.Infrastructure.NumberRun>(out var numberRun) ? numberRun : null;
        }

        /// <summary>
        /// Reads each series node's data value as a number, with null where it is not numeric, and
        /// combines them with NullableSum. A null total is what makes CalculateStackedCagr return
        /// the NoValues error result.
        /// </summary>
        private static double? GetPlotSeriesDataValuesAsNumberSum(IEnumerable<SyntaxNodePath<IPlotSeriesAnnotation>> nodes, ISyntaxPropertyResolver s)
        {
            return nodes
                .Select(plotSeriesNodePath => s.GetDataValueAsNumber(plotSeriesNodePath)
                    .PipeNullable(number => number.Value))
                .NullableSum();
        }

        /// <summary>
        /// Routes one auxiliary annotation to its Create method.
        /// ClusteredValueJumpAuxiliaryAnnotation is the only type whose route depends on plot kind:
        /// a line plot gets the line variant and every other kind the clustered one. An annotation
        /// type not listed throws NotSupportedException.
        /// </summary>
        private static IPlotAuxiliary? HarvestCategoricalAuxiliary(
            SyntaxNodePath<IAuxiliarySyntaxAnnotation> nodePath,
            ICategoryAxisDefinition categoryAxisDefinition,
            SyntaxTreeRenderer syntaxTreeRenderer,
            ISyntaxPropertyResolver properties,
            ISyntaxPackageResult syntaxPackageResult,
            PlotKind plotkind,
            IEnumerable<PlotHarvesterPlotNode> plotNodes)
        {
            return nodePath.Annotation switch
            {
                StackedCagrAuxiliaryAnnotation => CreateStackedCagrAuxiliary(
                    nodePath, categoryAxisDefinition, syntaxTreeRenderer, properties, syntaxPackageResult, plotNodes),
                ClusteredCagrAuxiliaryAnnotation => CreateClusteredCagrAuxiliary(
                    nodePath, categoryAxisDefinition, syntaxTreeRenderer, properties, syntaxPackageResult, plotNodes),
                ClusteredValueJumpAuxiliaryAnnotation => plotkind == PlotKind.LinePlot ?
                    CreateLineValueJumpAuxiliary(nodePath, syntaxTreeRenderer, properties, plotNodes) :
                    CreateClusteredValueJumpAuxiliary(nodePath, syntaxTreeRenderer, properties, plotNodes),
                StackedValueJumpAuxiliaryAnnotation => CreateStackedValueJumpAuxiliary(nodePath, syntaxTreeRenderer, properties, plotNodes),
                ValueLineAuxiliaryAnnotation => CreateValueLineAuxiliary(nodePath, syntaxTreeRenderer, properties),
                LevelDifferenceAuxiliaryAnnotation => CreateLevelDifferenceAuxiliary(
                    nodePath, syntaxTreeRenderer, properties, syntaxPackageResult, plotNodes),
                ConnectorAuxiliaryAnnotation => CreateConnectorAuxiliary(nodePath, properties, plotNodes),
                _ => throw new NotSupportedException("Unrecognized auxiliary"),
            };
        }

        /// <summary>
        /// Returns the category position of the first plot node with the given key: ColumnIndex for
        /// a horizontal chart and RowIndex for a vertical one. A missing key, or any other chart
        /// direction, gives null.
        /// </summary>
        private static int? IndexOfCategory(StructureDimensionKey key, IEnumerable<PlotHarvesterPlotNode> plotNodes)
        {
            var nodes = plotNodes.FirstOrDefault(x => x.CategoryKey == key);
            if (nodes == null)
            {
                return null;
            }

            if (nodes.NodePath.Annotation.ChartDirection == ChartDirection.Horizontal)
            {
                return nodes.ColumnIndex;
            }

            if (nodes.NodePath.Annotation.ChartDirection == ChartDirection.Vertical)
            {
                return nodes.RowIndex;
            }

            return null;
        }

        /// <summary>
        /// Returns the position of the first series with the given key, counted from 0 inside its
        /// own plot node. For example, with plot nodes holding series A, B and B, C, key C gives 1
        /// and an unknown key gives null. The Cast to int? makes FirstOrDefault return null on no
        /// match, rather than 0, which would be a valid index.
        /// </summary>
        private static int? IndexOfSeries(SeriesKey key, IEnumerable<PlotHarvesterPlotNode> plotNodes)
        {
            return plotNodes
                .Select(x => x.NodePath)
                .SelectMany(x => x.GetFirstDescendents<IPlotSeriesAnnotation>()
                .Select((a, i) => (a.Annotation.Key, i)))
                .Where(x => x.Key == key)
                .Select(x => x.i)
                .Cast<int?>()
                .FirstOrDefault();
        }

        /// <summary>
        /// Wraps a CAGR result into the stacked auxiliary, placing it at the result's own from and
        /// to indices. The label, when a label child exists, is built from the same result, so a
        /// NoValues error result still produces an auxiliary with a label.
        /// </summary>
        private static StackedCagrAuxiliary StackedCagrAuxiliaryFromCalculationResult(
            ICagrCalculationResult result,
            SyntaxTreeRenderer syntaxTreeRenderer,
            SyntaxNodePath<IAuxiliarySyntaxAnnotation> nodePath,
            ISyntaxPropertyResolver properties)
        {
            var auxiliaryLabelNodePath = nodePath.GetDirectDescendents<AuxiliaryLabelAnnotation>().FirstOrDefault();
            var auxiliaryLabel = auxiliaryLabelNodePath?.Pipe(a => ChartLabelModule.CreateCagrLabel(a, result, syntaxTreeRenderer, properties));
            var zOrder = properties.ResolveValue<int, ZOrderProperty>(nodePath);
            var fill = properties.ResolveValue<Color, FillProperty>(nodePath);
            var lineThickness = properties.ResolveValue<double, LineThicknessProperty>(nodePath);
            // Read the same way as in CreateClusteredCagrAuxiliary: the first plot configuration
            // under the root, or false if there is none.
            var isMapBased = nodePath.GetRoot().GetFirstDescendents<IPlotConfigurationAnnotation>().FirstOrDefault()?.Annotation.PlotConfiguration.ArrangeMapBasedCagrPosition ?? false;

            return new StackedCagrAuxiliary(nodePath, auxiliaryLabel, zOrder, result.FromIndex, result.ToIndex, fill, lineThickness, isMapBased);
        }
    }
}
