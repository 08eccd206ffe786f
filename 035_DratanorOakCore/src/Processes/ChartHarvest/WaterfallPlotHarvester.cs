/*
 * Turns per-category harvest results into waterfall chart categories with cumulative offsets.
 * AddNode files each result under its vector bucket and sets that bucket's z order. ToResult runs
 * Build, then finalizes the definition builder and the auxiliary harvester, so every AddNode call
 * must come before it. Build chooses a flow direction for each bucket and reverses the category
 * order for right-to-left. It then walks the categories while a WaterfallCategoryHelper keeps
 * running per-series totals. Numeric values add to those totals, and the text markers "S" and "s"
 * emit a computed total instead.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Elements;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Library.Functional;
using Dratanor.Oak.Core.Behavior.HistoryCommands;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.Modification.Renderers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Processes.ChartHarvest
{
    public class WaterfallPlotHarvester : IPlotBuilder
    {
        /// <summary>
        /// Each bucket maps to its results in the order they were added, and Build uses that order
        /// for left-to-right accumulation.
        /// </summary>
        private readonly ImmutableDictionary<PlotVectorBucket, List<ChartHarvestInternalResult>>.Builder _nodes = ImmutableDictionary.CreateBuilder<PlotVectorBucket, List<ChartHarvestInternalResult>>();
        private readonly AuxiliaryHarvester _auxiliaryHarvester;
        private readonly IPlotDefinitionResultBuilder _builder;
        private readonly WaterfallPlotSyntaxAnnotation _plotGroup;
        private readonly ISyntaxPackageResult _properties;
        private readonly IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> _textFlowSyntaxRenderer;

        internal WaterfallPlotHarvester(
            WaterfallPlotSyntaxAnnotation plotGroup,
            StructureKeyIndexMap structureKeyIndexMap,
            IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> textFlowSyntaxRenderer,
            ISyntaxPackageResult properties)
        {
            _plotGroup = plotGroup;
            _textFlowSyntaxRenderer = textFlowSyntaxRenderer;
            _properties = properties;
            var plotKey = plotGroup.Owner.PlotDefinitionKey;
            _builder = PlotDefinitionResult.CreateBuilder(plotKey);
            _auxiliaryHarvester = new AuxiliaryHarvester(
                structureKeyIndexMap,
                textFlowSyntaxRenderer,
                properties);
        }

        public IPlotSyntaxAnnotation PlotGroup => _plotGroup;

        void IPlotBuilder.AddNode(PlotVectorBucket plotVectorBucket, ChartHarvestInternalResult r)
        {
            // The z order is resolved from each result's path and applied to the bucket again for
            // every result added to it.
            var zOrder = _properties.ResolveValue<int, ZOrderProperty>(r.PlotGroupPath);
            plotVectorBucket.SetZOrder(zOrder);

            if (!_nodes.TryGetValue(plotVectorBucket, out var list))
            {
                list = new List<ChartHarvestInternalResult>();
                _nodes.Add(plotVectorBucket, list);
            }

            list.Add(r);
        }

        private void Build()
        {
            foreach (var kvp in _nodes)
            {
                var plotVectorBucket = kvp.Key;
                var nodes = kvp.Value.ToImmutableArray();
                // The direction is decided separately for each bucket.
                var direction = GetWaterFallDirection(_plotGroup.FlowDirection, nodes);
                SetAttributes(plotVectorBucket, direction);

                if (direction == ChartFlowDirection.RightToLeft)
                {
                    // For right-to-left, the categories are reordered by descending CategoryIndex,
                    // so the totals accumulate starting from the highest category.
                    nodes = nodes.OrderByDescending(x => x.CategoryIndex).ToImmutableArray();
                }

                // The helper takes its series count from the first result. nodes[0] always exists
                // because a list is created only when a result is added to it.
                var categoryHelper = new WaterfallCategoryHelper(nodes[0].Series.Length);
                foreach (var result in nodes)
                {
                    var dataPoints = new ChartDataPointInternalResult[result.Series.Length];
                    // The offset is the sum of all running totals for this vector before this
                    // category adds its own values. Example: earlier series values 3 and 2 give
                    // this category an offset of 5.
                    var offset = categoryHelper.Sum(result.VectorIndex);
                    var categoryIndex = result.CategoryIndex;
                    var categoryKey = result.StructureDimensionKey;
                    for (var i = 0; i < result.Series.Length; i++)
                    {
                        var seriesHarvestInternalResult = result.Series[i];
                        var seriesAnnotation = (IPlotSeriesAnnotation)seriesHarvestInternalResult.SeriesPath.Current.Annotation;
                        var s = seriesHarvestInternalResult.SeriesPath;
                        var seriesKey = seriesHarvestInternalResult.ValueSourceItemKey;
                        var seriesStyle = ChartHarvester.CreateElementStyle(_plotGroup.PlotKind, s, _plotGroup, seriesAnnotation, _properties, _plotGroup.ChartDirection);
                        Maybe<ChartLabel> chartLabel;
                        if (seriesAnnotation.LabelPlacement is LabelPlacementNone)
                        {
                            chartLabel = Maybe<ChartLabel>.Empty;
                        }
                        else
                        {
                            chartLabel = ChartHarvester.GetChartLabelForSeries(s, _textFlowSyntaxRenderer, _properties);
                        }

                        // dp stays null when there is no value or when the text is neither marker,
                        // so such a point carries no value.
                        double? dp = null; // value to be stored for this data point
                        if (seriesHarvestInternalResult.Value.HasValue)
                        {
                            if (seriesHarvestInternalResult.Value.Value is NumberRun numberRun)
                            {
                                var number = numberRun.Number;
                                dp = number.Value;
                                // A number adds to the running total for this vector and series.
                                categoryHelper[result.VectorIndex, i] += dp.Value;
                            }
                            else if (seriesHarvestInternalResult.Value.Value is TextRun textRun)
                            {
                                switch (textRun.Text)
                                {
                                    case "S":
                                        // "S" takes the sum of every series' running total for the
                                        // vector, for example [5, 2] gives 7. It resets the
                                        // category offset to 0 so the bar starts at the baseline,
                                        // and it rebuilds the label from the computed value.
                                        dp = categoryHelper.Sum(result.VectorIndex);
                                        offset = 0;

                                        if (!(seriesAnnotation.LabelPlacement is LabelPlacementNone))
                                        {
                                            chartLabel = GetChartLabelReplacementForSeries(dp.Value, s, _textFlowSyntaxRenderer, _properties);
                                        }

                                        break;
                                    case "s":
                                        // "s" takes only this series' running total and also
                                        // resets the offset to 0.
                                        dp = categoryHelper[result.VectorIndex, i];
                                        offset = 0;
                                        if (!(seriesAnnotation.LabelPlacement is LabelPlacementNone))
                                        {
                                            chartLabel = GetChartLabelReplacementForSeries(dp.Value, s, _textFlowSyntaxRenderer, _properties);
                                        }

                                        break;
                                }
                            }
                        }

                        dataPoints[i] = new ChartDataPointInternalResult(s, result.VectorIndex, result.StructureDimensionKey, seriesKey, categoryIndex, i, dp, seriesStyle, chartLabel);
                    }

                    // The first total-label annotation for the minimum and for the maximum is
                    // looked up among the direct children of the category's path.
                    var minPath = result.PlotGroupPath
                        .GetDirectDescendents<TotalLabelSyntaxAnnotation>()
                        .Where(a => a.Annotation.DataPointer == SpecialDataPointer.MinimumValue).MaybeFirst();
                    var maxPath = result.PlotGroupPath
                        .GetDirectDescendents<TotalLabelSyntaxAnnotation>()
                        .Where(a => a.Annotation.DataPointer == SpecialDataPointer.MaximumValue).MaybeFirst();
                    // Negative and positive values are summed separately. Example: points [4, -3,
                    // -1] give a negative total of -4 and a positive total of 4.
                    var negativeTotal = dataPoints.Where(x => x.DataPoint.HasValue).Where(x => x.DataPoint.Value < 0).Sum(x => x.DataPoint.Value);
                    var positiveTotal = dataPoints.Where(x => x.DataPoint.HasValue).Where(x => x.DataPoint.Value > 0).Sum(x => x.DataPoint.Value);
                    // A total label is created only when that sum is nonzero in its direction and
                    // a matching annotation path exists.
                    var minTotal = negativeTotal.LessThan(0) && minPath.HasValue ? ChartHarvester.CreateTotalLabel(negativeTotal, minPath.Value, result.PlotGroupPath.Current.Annotation.Producer, _textFlowSyntaxRenderer, _properties) : Maybe<ChartLabel>.Empty;
                    var maxTotal = positiveTotal.GreaterThan(0) && maxPath.HasValue ? ChartHarvester.CreateTotalLabel(positiveTotal, maxPath.Value, result.PlotGroupPath.Current.Annotation.Producer, _textFlowSyntaxRenderer, _properties) : Maybe<ChartLabel>.Empty;

                    var margin = _properties.ResolveValue<Thickness, MarginProperty>(result.PlotGroupPath);
                    var internalCategoryResult = new WaterfallCategoryInternalResult(
                        result.PlotGroupPath,
                        result.StructureDimensionKey,
                        result.VectorIndex,
                        result.CategoryIndex,
                        dataPoints,
                        margin,
                        offset,
                        minTotal,
                        maxTotal);

                    // Each auxiliary child annotation is registered against this category's
                    // result, and ToResults resolves it later against the finished plot result.
                    foreach (var childPath in result.PlotGroupPath.GetDirectDescendents<IAuxiliarySyntaxAnnotation>())
                    {
                        var ctx = childPath.Current.Annotation as IAuxiliarySyntaxAnnotation;
                        _auxiliaryHarvester.Add(childPath, ctx, internalCategoryResult);
                    }

                    var category = internalCategoryResult.ToCategory();
                    plotVectorBucket.Add(category);
                    // The category goes to both the bucket and the definition builder, along with
                    // each data point's series index and key.
                    _builder.Add(category, internalCategoryResult.CategoryKey, internalCategoryResult.DataPoints.Select(x => (x.SeriesIndex, x.SeriesKey)));
                }
            }
        }

        /// <summary>
        /// The label is built from the first SeriesLabelAnnotation under the series path. If there
        /// is none, the result is empty.
        /// </summary>
        private static Maybe<ChartLabel> GetChartLabelReplacementForSeries(double value, ISyntaxNodePath seriesPath, IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> textFlowSyntaxRenderer, ISyntaxPackageResult properties)
        {
            var labelPath = seriesPath.GetDescendents<SeriesLabelAnnotation>().MaybeFirst();
            return labelPath.PipeMaybe(l => ChartLabelFactory.Create(l, value, textFlowSyntaxRenderer.AsRenderer(), properties));
        }

        /// <summary>
        /// An explicit flow direction always wins. Otherwise the direction is inferred from marker
        /// text in the first and last categories, so nodes must not be empty.
        /// </summary>
        private static ChartFlowDirection GetWaterFallDirection(ChartFlowDirection? flowDirection, ImmutableArray<ChartHarvestInternalResult> nodes)
        {
            if (flowDirection.HasValue)
            {
                return flowDirection.Value;
            }

            var firstCategory = nodes.First();

            var firstStart = false;
            foreach (var series in firstCategory.Series)
            {
                if (series.Value.HasValue)
                {
                    if (series.Value.Value is TextRun textRun)
                    {
                        if (textRun.Text == "s" || textRun.Text == "S")
                        {
                            firstStart = true;
                            break;
                        }
                    }
                }
            }

            var lastCategory = nodes.Last();

            var lastEnd = false;
            foreach (var series in lastCategory.Series)
            {
                if (series.Value.HasValue)
                {
                    if (series.Value.Value is TextRun textRun)
                    {
                        if (textRun.Text == "s" || textRun.Text == "S")
                        {
                            lastEnd = true;
                            break;
                        }
                    }
                }
            }

            // Right-to-left applies only when the first category holds an "S" or "s" marker and
            // the last does not. Markers at both ends, or at neither, give left-to-right.
            return firstStart && !lastEnd ? ChartFlowDirection.RightToLeft : ChartFlowDirection.LeftToRight;
        }

        private void SetAttributes(PlotVectorBucket plotVectorBucket, ChartFlowDirection directionAttribute)
        {
            var dict = ImmutableDictionary.CreateBuilder<string, object>();
            dict.AddRange(_plotGroup.Attributes);
            // The builder's Add throws if the plot group's attributes already contain this key.
            dict.Add("Attribute_Waterfall_Direction", directionAttribute);
            var newAttributes = dict.ToImmutable();
            plotVectorBucket.SetAttributes(newAttributes);
        }

        PlotBuilderResult IPlotBuilder.ToResult()
        {
            // Build must run before the builder is finalized, because it fills both the builder
            // and the auxiliary harvester.
            Build();
            var plotResult = _builder.ToResult();
            var auxResult = _auxiliaryHarvester.ToResults(plotResult);
            return new PlotBuilderResult(plotResult, auxResult);
        }

        /// <summary>
        /// Keeps running totals per vector index, each row an array sized to the series count and
        /// zero-filled when first used.
        /// </summary>
        private sealed class WaterfallCategoryHelper
        {
            public WaterfallCategoryHelper(int seriesCount)
            {
                _seriesCount = seriesCount;
            }

            private readonly int _seriesCount;

            private Dictionary<int, double[]> _values = new Dictionary<int, double[]>();

            public double this[int vectorIndex, int seriesIndex]
            {
                // Reading an unseen vector creates its zeroed row. A series index beyond the row
                // length throws.
                get
                {
                    if (!_values.ContainsKey(vectorIndex))
                    {
                        _values.Add(vectorIndex, new double[_seriesCount]);
                    }

                    if (seriesIndex >= _values[vectorIndex].Length)
                    {
                        throw new ArgumentOutOfRangeException();
                    }

                    return _values[vectorIndex][seriesIndex];
                }
                set
                {
                    if (!_values.ContainsKey(vectorIndex))
                    {
                        _values.Add(vectorIndex, new double[_seriesCount]);
                    }

                    _values[vectorIndex][seriesIndex] = value;
                }
            }

            /// <summary>
            /// Returns 0 for an unseen vector without creating a row.
            /// </summary>
            public double Sum(int vectorIndex)
            {
                return _values.ContainsKey(vectorIndex) ? _values[vectorIndex].Sum() : 0;
            }
        }
    }
}
