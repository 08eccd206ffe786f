/*
 * Computes the numbers that chart labels show: a series value, its share of a plot or category,
 * category sums, Mekko total widths, growth rates and the from and to levels of level-difference
 * auxiliaries. Each public method starts from a path in the syntax tree and walks to the closest
 * series, plot or category node. It then reads data either through the property collection with
 * DataProperty or directly through DataPointer.GetData. Level differences branch on plot kind:
 * waterfall kinds go to dedicated waterfall modules, and other kinds resolve the From and To
 * targets through GetValue, which picks a regular, stacked, stacked-area or 100% strategy over the
 * series of the target category. Number formats are taken from the measured series and rebuilt as
 * percent or signed formats in its localization, while missing or non-numeric data comes back as
 * null or empty text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Data.Extensions;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Logging;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.SyntaxStructure.Modules
{
    public static partial class LabelCalculationModule
    {
        /// <summary>
        /// Shared text constants, each a single plain run with an empty style, built once as static
        /// readonly fields.
        /// </summary>
        public static readonly Text NOT_AVAILABLE = Text.FromInline(new TextRun("n/a", TextStyle.Empty));
        public static readonly Text PERCENT_FROM_ZERO = Text.FromInline(new TextRun("% from zero", TextStyle.Empty));

        #region Static methods

        /// <summary>
        /// The from and to levels of the level-difference auxiliary above the label, with the
        /// signed format of the series it measures; null when they cannot be worked out.
        /// </summary>
        public static FromToCalculation? CalculateLevelDifference(SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            // The plot kind decides below whether the waterfall modules or the per-kind GetValue
            // strategies produce the levels.
            var plotKind = path.GetPlotKind();

            if(!plotKind.HasValue)
            {
                return null; // Cannot decisively plot kind yet.
            }

            // Only a level-difference auxiliary is handled; when the closest auxiliary is of any
            // other type, the method falls through to null.
            if(path.GetClosestAnnotationOfType<IAuxiliarySyntaxAnnotation>() is LevelDifferenceAuxiliaryAnnotation annotation)
            {
                // Waterfall levels depend on the running sums of the bars, so they are computed by
                // their own modules and not by GetValue.
                if(plotKind == PlotKind.Waterfall || plotKind == PlotKind.WaterfallFlex)
                {
                    return CalculateLevelDifferenceWaterfall(annotation, plotKind.Value, path, ambientContext, properties, calculations);
                }

                // All other kinds go to the private overload, which resolves From and To one at a
                // time through GetValue.
                return CalculateLevelDifference(annotation, plotKind.Value, path, ambientContext, properties, calculations);
            }

            return null; // Unknown auxiliary annotation.
        }

        /// <summary>
        /// The sum of the series values of a plot category, with the format and style of its first
        /// series; null when the category has no numeric series value.
        /// </summary>
        public static NumberRun? CalculateCategorySum(SyntaxNodePath<PlotCategoryAnnotation> categoryPath, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            // A series reached through several plots of the category counts once.
            var runs = categoryPath.GetDescendents<IPlotSeriesAnnotation>()
                .DistinctBy(x => x.Annotation.Key)
                .Select(x => properties.ResolveValue<Text, DataProperty>(x, ambientContext, calculations).AsSingleInline<NumberRun>())
                .ExceptNulls()
                .ToList();

            // SumRuns returns null for an empty list, which is how a category without any numeric
            // series yields null.
            return SumRuns(runs);
        }

        /// <summary>
        /// The value of the series the label belongs to; null when it is not a number.
        /// </summary>
        public static NumberRun? CalculateSeriesValue(SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            // GetClosest walks from the label to the nearest series node; a label outside any
            // series gives null.
            var series = path.GetClosest<IPlotSeriesAnnotation>();

            // AsSingleInline gives a number run only when the resolved text is a single number
            // run, so text such as a name yields null here.
            return series is null ? null : properties.ResolveValue<Text, DataProperty>(series, ambientContext, calculations).AsSingleInline<NumberRun>();
        }

        /// <summary>
        /// The sum of the Mekko widths of every category of the chart, taken with the size
        /// constraint of the given Mekko plot.
        /// </summary>
        public static NumberRun? CalculateTotalWidthForMekkoPlot(SyntaxNodePath<IPlotSyntaxAnnotation> mekkoPlotPath, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            // Without a Mekko category axis for this producer there is no constraint to read the
            // widths with.
            var constraint = GetMekkoSizeConstraint(mekkoPlotPath);

            if(constraint is null)
            {
                return null;
            }

            // Walks the whole tree from the root and keeps the plots sharing this plot's producer,
            // so each category of the same chart contributes: widths 20, 30 and 50 sum to 100, and
            // categories whose width is not numeric drop out.
            var widths = mekkoPlotPath.GetRoot().GetDescendents<IPlotSyntaxAnnotation>()
                .Where(x => x.Annotation.Producer == mekkoPlotPath.Annotation.Producer)
                .Select(x => GetWidthForMekkoPlot(x, constraint, ambientContext, properties, calculations))
                .ExceptNulls()
                .ToList();

            return SumRuns(widths);
        }

        /// <summary>
        /// The value of one series, found by key below a plot node; null when the plot has no such
        /// series or its value is not a number.
        /// </summary>
        public static NumberRun? CalculateValueOfSingleSeriesUnderPlotNode(SeriesKey seriesKey, ISyntaxNodePath plotPath, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            // Only the first series with a matching key is used; any later series with the same
            // key is ignored.
            var series = plotPath.GetDescendents<IPlotSeriesAnnotation>().FirstOrDefault(x => x.Annotation.Key == seriesKey);

            return series is null ? null : properties.ResolveValue<Text, DataProperty>(series, ambientContext, calculations).AsSingleInline<NumberRun>();
        }

        /// <summary>
        /// The placeholder shown where a percentage has no defined value.
        /// </summary>
        public static IInline CreateNaNPercentTextRun(TextStyle textStyle) => new TextRun("NaN", textStyle);

        /// <summary>
        /// The share of the numerator in the denominator as a percentage, in the localization and
        /// style of the numerator; the NaN placeholder when the denominator is about zero.
        /// </summary>
        public static IInline CreatePercentRun(NumberRun numerator, NumberRun denominator)
        {
            // A denominator near zero would make the division give infinity or NaN, so the NaN
            // placeholder text is returned instead, styled like the numerator.
            if(denominator.Number.Value.IsCloseTo(0))
            {
                return CreateNaNPercentTextRun(numerator.TextStyle);
            }

            // The percent format keeps the numerator's localization but replaces its number
            // format.
            var percentFormat = CompositeNumberFormat.CreatePercent(numerator.Number.CompositeFormat.LocalizationInfo);

            // The stored value is the plain ratio: 25 over 200 is stored as 0.125, and showing it
            // as a percentage is left to the percent format.
            return new NumberRun(new Number(numerator.Number.Value / denominator.Number.Value, percentFormat), numerator.TextStyle);
        }

        /// <summary>
        /// Reads the value of one series in one category straight from the data through
        /// DataPointer, not through the property collection; null when the category has no series
        /// with that key or its data is not a single number.
        /// </summary>
        public static NumberRun? GetContentFromCategorySeries(ISyntaxNodePath path, StructureDimensionKey categoryKey, SeriesKey seriesKey, ISyntaxAmbientContext ambientContext)
        {
            var result = GetSeriesNodesInCategory(path, categoryKey).FirstOrDefault(x => x.Annotation.Key == seriesKey);

            // GetData may return null, and the null-conditional call passes that null on.
            return result is null ? null : DataPointer.GetData(result, ambientContext)?.AsSingleInline<NumberRun>();
        }

        /// <summary>
        /// Returns the resolved data text of the label's series, which may be any text and not only
        /// a number; empty text when the label lies in no series.
        /// </summary>
        public static Text GetDataForSeries(SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            var seriesParent = path.Parent;

            if(seriesParent is not null && seriesParent.Current.Annotation is ScatterDataPointAnnotation)
            {
                // In semantics for label on scatter datapoints, handling of series might have already been handled, so make
                // sure to read series value from the right node.

                return properties.ResolveValue<Text, DataProperty>(seriesParent, ambientContext, calculations);
            }

            var series = path.GetClosest<IPlotSeriesAnnotation>();

            if(series is null)
            {
                return Text.Empty;
            }

            return properties.ResolveValue<Text, DataProperty>(series, ambientContext, calculations);
        }

        /// <summary>
        /// The size constraint of the category axis that belongs to a Mekko plot: where the
        /// category widths are read. Null when the plot has no Mekko category axis.
        /// </summary>
        public static DataPointerConstraint? GetMekkoSizeConstraint(SyntaxNodePath<IPlotSyntaxAnnotation> mekkoPlotPath)
        {
            // The first category axis in the tree with the same producer is taken as the axis of
            // this plot.
            var categoryAxis = mekkoPlotPath.GetRoot().GetDescendents<CategoryAxisAnnotation>()
                .FirstOrDefault(x => x.Annotation.Producer == mekkoPlotPath.Annotation.Producer);

            // An axis with another configuration type makes the cast null, and the
            // null-conditional chain then returns null.
            return (categoryAxis?.Annotation.CategoryAxisConfiguration as MekkoCategoryAxisConfiguration)?.CategorySizeValueConstraint;
        }

        /// <summary>
        /// The name of the closest plot category: the data of its category label.
        /// </summary>
        /// <summary>
        /// The growth rate of the path's series from its first category holding a number to its last; null when the
        /// path lies in no series or its series holds a number in fewer than two categories.
        /// </summary>
        public static ICagrCalculationResult? CalculateSeriesCagrForSeries(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext)
        {
            var series = path.GetClosest<IPlotSeriesAnnotation>();

            if(series is null)
            {
                return null;
            }

            // For each plot crossing the series, pairs the plot's category index with that plot's
            // series of the same key, then keeps the pairs whose data is a number, ordered by
            // index; categories without a number are skipped, not counted as zero.
            var values = CrossPlotModule.PlotNodesForCross(series)
                .Select(plot => (Index: plot.GetPlotCategoryIndex(), Series: plot.GetDescendents<IPlotSeriesAnnotation>(-1).FirstOrDefault(x => x.Annotation.Key == series.Annotation.Key)))
                .Where(x => x.Index.HasValue && x.Series is not null)
                .Select(x => (Index: x.Index!.Value, Value: DataPointer.GetData(x.Series!, ambientContext)?.AsSingleInline<NumberRun>()))
                .Where(x => x.Value is not null)
                .OrderBy(x => x.Index)
                .ToList();

            // A growth rate needs two points, so a series with one numeric category or none gives
            // null.
            if(values.Count < 2)
            {
                return null;
            }

            // Only the endpoints are used: with 100 at index 0, any value at index 1 and 121 at
            // index 2, CalculateCagrResult receives 100, 121, 0 and 2.
            var first = values[0];
            var last = values[^1];

            return Dratanor.Oak.Core.Modules.CalculationModule.CalculateCagrResult(first.Value!.Number.Value, last.Value!.Number.Value, first.Index, last.Index);
        }

        /// <summary>
        /// Finds the closest category and reads the data of its first category label; empty text
        /// when there is no category, no label or no data.
        /// </summary>
        public static Text GetNameForCategory(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext)
        {
            var label = path.GetClosest<PlotCategoryAnnotation>()?.GetDescendents<CategoryLabelAnnotation>().FirstOrDefault();

            return label is null ? Text.Empty : DataPointer.GetData(label, ambientContext) ?? Text.Empty;
        }

        /// <summary>
        /// Series names come from the external series definition looked up by key, not from the
        /// tree.
        /// </summary>
        public static Text GetNameForSeries(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext)
        {
            var series = path.GetClosest<IPlotSeriesAnnotation>();

            if(series is null)
            {
                return Text.Empty;
            }

            SeriesKey seriesKey = series.Annotation.Key;

            // The key is validated first, so a series without a definition gives empty text and
            // ResolveExternalReference is not reached.
            if(!ambientContext.ValidateExternalReference<SeriesKey, SeriesDefinition>(seriesKey))
            {
                return Text.Empty;
            }

            return ambientContext.ResolveExternalReference<SeriesKey, SeriesDefinition>(seriesKey).SeriesName.Value;
        }

        /// <summary>
        /// The share of the label's series in the sum of the series of its plot. With
        /// useAbsoluteSum both sides use magnitudes: values -2 and 6 give -2 a share of 2 / 8.
        /// </summary>
        public static Text GetPercentForSeries(SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations, bool useAbsoluteSum)
        {
            var series = path.GetClosest<IPlotSeriesAnnotation>();

            if(series is null)
            {
                return Text.Empty;
            }

            // Resolved the same way as the values in GetSumOfSeriesInCategory, so the share and
            // the total come from the same source.
            var content = properties.ResolveValue<Text, DataProperty>(series, ambientContext, calculations);

            // Series data that is not a single number yields empty text.
            if(!content.IsSingleInline<NumberRun>(out var number))
            {
                return Text.Empty;
            }

            var format = number.Number.CompositeFormat;

            // The total covers the series under the label's closest plot, taken as magnitudes when
            // useAbsoluteSum is set.
            var total = GetSumOfSeriesInCategory(path, properties, ambientContext, calculations, useAbsoluteSum);

            // A near-zero total gives 0 in the series' own number format rather than in a percent
            // format, and the division is skipped.
            if(total.IsCloseTo(0))
            {
                return Text.FromInline(new NumberRun(new Number(0, format), number.TextStyle));
            }

            // Without useAbsoluteSum signs are kept: values 2 and 6 give 2 a share of 2 / 8 =
            // 0.25, while -2 and 6 give -2 / 4 = -0.5.
            var value = useAbsoluteSum ? Math.Abs(number.Number.Value) : number.Number.Value;

            var percentFormat = CompositeNumberFormat.CreatePercent(format.LocalizationInfo);

            return Text.FromInline(new NumberRun(new Number(value / total, percentFormat), number.TextStyle));
        }

        /// <summary>
        /// Relative change from From to To: From 50 and To 60 give (60 - 50) / 50 = 0.2, shown in a
        /// signed percent format in the localization of the calculation's format.
        /// </summary>
        public static NumberRun GetPercentNumberRun(FromToCalculation calculation)
        {
            var value = (calculation.To - calculation.From) / calculation.From;

            var format = CompositeNumberFormat.CreateSignedPercent(calculation.Format.NumberFormat.LocalizationInfo);

            return new NumberRun(new Number(value, format), calculation.Format.TextStyle);
        }

        /// <summary>
        /// The label's series value as a share of the largest series value of its category, as a
        /// percentage; empty when either is missing or the largest is about zero.
        /// </summary>
        public static Text GetRadarSharePercentForSeries(SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            // The label needs both its own numeric value and a category key; if either is missing,
            // the result is empty text.
            var value = CalculateSeriesValue(path, ambientContext, properties, calculations);
            var categoryKey = path.GetPlotCategoryKey();

            if(value is null || !categoryKey.HasValue)
            {
                return Text.Empty;
            }

            var resolver = new SyntaxPropertyResolver(properties, ambientContext, calculations);
            // Max is taken over double? so an empty category gives null instead of throwing;
            // values 4, 8 and 10 give a max of 10, so a label on 4 gets 0.4 in a percent format.
            var max = GetSeriesValuesForCategory(path, categoryKey.Value, resolver).Select(x => (double?)x.Number.Value).Max();

            // A missing or near-zero maximum leaves no usable ratio, so empty text is returned.
            if(!max.HasValue || max.Value.IsCloseTo(0))
            {
                return Text.Empty;
            }

            var percentFormat = CompositeNumberFormat.CreatePercent(value.Number.CompositeFormat.LocalizationInfo);

            return Text.FromInline(new NumberRun(new Number(value.Number.Value / max.Value, percentFormat), value.TextStyle));
        }

        /// <summary>
        /// Yields the series nodes of every plot crossing the path whose category key equals the
        /// given key; the result is a deferred query, so each enumeration walks the tree again.
        /// </summary>
        public static IEnumerable<SyntaxNodePath<IPlotSeriesAnnotation>> GetSeriesNodesInCategory(ISyntaxNodePath path, StructureDimensionKey categoryKey)
        {
            return CrossPlotModule.PlotNodesForCross(path).Where(x =>
                {
                    var currentCategoryKey = x.GetPlotCategoryKey();

                    // Plots without a category key are excluded by the HasValue check.
                    return currentCategoryKey.HasValue && currentCategoryKey == categoryKey;
                }).SelectMany(x => x.GetDescendents<IPlotSeriesAnnotation>(-1));
        }

        /// <summary>
        /// Resolves each series of the category and keeps only single-number values; non-numeric
        /// series are dropped rather than counted as zero.
        /// </summary>
        public static IEnumerable<NumberRun> GetSeriesValuesForCategory(ISyntaxNodePath path, StructureDimensionKey categoryKey, ISyntaxPropertyResolver properties)
        {
            return GetSeriesNodesInCategory(path, categoryKey).Select(s => properties.ResolveValue<Text, DataProperty>(s).AsSingleInline<NumberRun>()).ExceptNulls();
        }

        /// <summary>
        /// Sums the series values under the label's closest plot, skipping non-numeric ones; values
        /// -2 and 6 sum to 8 with useAbsoluteSum and to 4 without it.
        /// </summary>
        public static double GetSumOfSeriesInCategory(SyntaxNodePath<ILabelAnnotation> path, ISyntaxPropertyCollection properties, ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations, bool useAbsoluteSum)
        {
            var plot = path.GetClosest<IPlotSyntaxAnnotation>();

            if(plot is null)
            {
                return 0; // Unexpected.
            }

            // The -1 argument is passed to GetDescendents in the same way as in the other series
            // lookups of this class.
            return plot.GetDescendents<IPlotSeriesAnnotation>(-1)
                .Select(x => properties.ResolveValue<Text, DataProperty>(x, ambientContext, calculations).AsSingleInline<NumberRun>())
                .ExceptNulls()
                .Sum(run => useAbsoluteSum ? Math.Abs(run.Number.Value) : run.Number.Value);
        }

        /// <summary>
        /// Absolute change To minus From in the calculation's own number format: From 50 and To 60
        /// give 10.
        /// </summary>
        public static NumberRun GetValueNumberRun(FromToCalculation calculation)
        {
            var value = calculation.To - calculation.From;

            return new NumberRun(new Number(value, calculation.Format.NumberFormat), calculation.Format.TextStyle);
        }

        /// <summary>
        /// The width of the category a Mekko plot node stands for, read with the size constraint;
        /// null when it is not a number.
        /// </summary>
        public static NumberRun? GetWidthForMekkoPlot(SyntaxNodePath<IPlotSyntaxAnnotation> mekkoPlotPath, DataPointerConstraint constraint, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            // Reads the plot node's data under the constraint from GetMekkoSizeConstraint; a
            // result that is not a single number gives null.
            return DataPointer.GetData(mekkoPlotPath, ambientContext, constraint)?.AsSingleInline<NumberRun>();
        }

        /// <summary>
        /// Level difference for non-waterfall kinds: both levels come from GetValue for the plot
        /// kind, and a missing level on either side gives null.
        /// </summary>
        static FromToCalculation? CalculateLevelDifference(LevelDifferenceAuxiliaryAnnotation annotation, PlotKind plotKind, SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            var from = GetValue(annotation.From, path, plotKind, ambientContext, properties, calculations);

            if(!from.HasValue)
            {
                return null;
            }

            // To is only resolved once From has succeeded.
            var to = GetValue(annotation.To, path, plotKind, ambientContext, properties, calculations);

            if(!to.HasValue)
            {
                return null;
            }

            // The format comes from the From series, else from the To series; when neither yields
            // one, an empty style and the default format are used.
            var format = ResolveLabelFormat(annotation, path, ambientContext, properties, calculations);

            var textStyle = format?.TextStyle ?? TextStyle.Empty;
            var compositeFormat = format?.NumberFormat ?? CompositeNumberFormat.Default;

            // Only the localization of the series format is kept, and the difference is shown in a
            // signed format.
            var compositeNumberFormat = CompositeNumberFormat.CreateSigned(compositeFormat.LocalizationInfo);

            return new FromToCalculation(from.Value, to.Value, new LabelFormat(compositeNumberFormat, textStyle));
        }

        /// <summary>
        /// Waterfall level difference; unlike the other overload it returns a calculation even when
        /// no values are found.
        /// </summary>
        static FromToCalculation CalculateLevelDifferenceWaterfall(LevelDifferenceAuxiliaryAnnotation annotation, PlotKind plotKind, SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            var format = ResolveLabelFormat(annotation, path, ambientContext, properties, calculations);

            var textStyle = format?.TextStyle ?? TextStyle.Empty;
            var compositeFormat = format?.NumberFormat ?? CompositeNumberFormat.Default;

            var compositeNumberFormat = CompositeNumberFormat.CreateSigned(compositeFormat.LocalizationInfo);

            // The classic waterfall sums its bars here; the flex waterfall reads the stacks its
            // global calculation analysed.
            var values = plotKind == PlotKind.WaterfallFlex
                ? WaterfallFlexAuxiliaryModule.CalculateLDIValues(calculations.GetCalculation(WaterfallDataGlobalCalculation.Instance, new SyntaxPropertyResolver(properties, ambientContext, calculations)), annotation)
                : WaterfallLevelDifferenceModule.CalculateValues(annotation, path, ambientContext, properties, calculations);

            // When the waterfall module yields no values, a 0 to 0 calculation is returned with
            // the resolved format.
            if(!values.HasValue)
            {
                return new FromToCalculation(0, 0, new LabelFormat(compositeNumberFormat, textStyle));
            }

            // Item1 is taken as the from level and Item2 as the to level.
            var from = values.Value.Item1;
            var to = values.Value.Item2;

            return new FromToCalculation(from, to, new LabelFormat(compositeNumberFormat, textStyle));
        }

        /// <summary>
        /// Reduces resolved text to its number; null text, or text that is not one number run,
        /// gives null, which then goes into NullableSum.
        /// </summary>
        static double? ExtractValue(Text value)
        {
            if(value is null || !value.IsSingleInline<NumberRun>(out var number))
            {
                return null;
            }

            return number.Number.Value;
        }

        /// <summary>
        /// Picks the series whose number format the label takes over: the targeted segment, the
        /// last series for a stack top, or the first series for any other category target.
        /// </summary>
        static LabelFormat? GetFormat(ICategoryTarget target, SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            var resolver = new SyntaxPropertyResolver(properties, ambientContext, calculations);

            // Resolve series for level difference (i.e. that we're basing everything off of one series for this to work as intended, even for stacked/mekko plots).

            var seriesGenerator = GetSeriesNodesInCategory(path, target.Category);

            // A category without series gives no format; ResolveLabelFormat then tries the other
            // target.
            if(!seriesGenerator.Any())
            {
                return null;
            }

            // The pairing is deferred as well, so the series nodes are looked up again after the
            // Any check.
            var seriesNodes = seriesGenerator.Select(s => (s.Annotation.Key, s));

            // When AtSegment names a key that is not in the category, FirstOrDefault yields a
            // default tuple whose node is null, which the next step turns into null.
            var node = target switch
            {
                AtSegment segmentTarget => seriesNodes.FirstOrDefault(x => x.Key == segmentTarget.Series).s,
                AtStackTop _ => seriesNodes.LastOrDefault().s,
                _ => seriesNodes.FirstOrDefault().s
            };

            var value = node is null ? null : resolver.ResolveValue<Text, DataProperty>(node);

            if(value is null || !value.IsSingleInline<NumberRun>(out var number))
            {
                return null;
            }

            // Both the text style and the composite format are taken unchanged from the series'
            // number run.
            var textStyle = number.TextStyle;
            var compositeFormat = number.Number.CompositeFormat;

            return new LabelFormat(compositeFormat, textStyle);
        }

        /// <summary>
        /// Only category targets name a category to look in; any other target is logged as
        /// unsupported and gives no format.
        /// </summary>
        static LabelFormat? GetFormat(IInteractionTarget target, SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            switch(target)
            {
                case ICategoryTarget categoryTarget:
                    {
                        return GetFormat(categoryTarget, path, ambientContext, properties, calculations);
                    }

                default:
                    {
                        Logging.Logger.Log(new NotSupportedException($"Unknown target: [{target.GetType()}]"));

                        return null;
                    }
            }
        }

        /// <summary>
        /// Pairs each series key in the category with its resolved content, kept even when it is
        /// not numeric so that ExtractValue can filter it at each use.
        /// </summary>
        static IEnumerable<SeriesItem> GetSeriesItemsFromCategory(SyntaxNodePath<ILabelAnnotation> path, StructureDimensionKey categoryKey, ISyntaxPropertyResolver properties)
        {
            return GetSeriesNodesInCategory(path, categoryKey)
                .Select(s => (s.Annotation.Key, properties.ResolveValue<Text, DataProperty>(s))).Select(s => new SeriesItem(s.Key, s.Item2));
        }

        /// <summary>
        /// Maps a target to a level for the plot kind: regular kinds read one series, stacked kinds
        /// add up series in the category, and 100% kinds work in fractions of the category total.
        /// </summary>
        static double? GetValue(IInteractionTarget target, SyntaxNodePath<ILabelAnnotation> path, PlotKind plotKind, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            switch(plotKind)
            {
                // Unstacked kinds: the level is the targeted series' own value.
                case PlotKind.LinePlot:
                case PlotKind.ClusteredColumn:
                case PlotKind.ClusteredBar:
                    return GetValueRegular(target, path, ambientContext);
                // Stacked kinds: levels are running sums inside the category's stack.
                case PlotKind.Bar:
                case PlotKind.StackedColumn:
                case PlotKind.Mekko:
                    return GetValueStacked(target, path, ambientContext, properties, calculations);
                // Area plots also stack, but use their own strategy without splitting by sign.
                case PlotKind.AreaPlot:
                    return GetValueStackedArea(target, path, ambientContext, properties, calculations);
                // 100% kinds express levels as fractions of the category total, with the stack top
                // at 1 and the bottom at 0.
                case PlotKind.Stacked100Column:
                case PlotKind.Stacked100Bar:
                case PlotKind.Stacked100AreaPlot:
                case PlotKind.Mekko100:
                    return GetValueStacked100(target, path, ambientContext, properties, calculations);
                // Any other kind is logged, and the null result makes CalculateLevelDifference
                // return null.
                default:
                    Logging.Logger.Log(new NotSupportedException($"Unknown plotKind: [{plotKind}]"));
                    return null;
            }
        }

        /// <summary>
        /// Regular plots: AtZero is level 0, AtSegment is the raw data value of that series in its
        /// category, and every other target gives null.
        /// </summary>
        static double? GetValueRegular(IInteractionTarget target, SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext)
        {
            if(target is AtZero)
            {
                return 0;
            }

            if(!(target is AtSegment))
            {
                return null;
            }

            var segmentTarget = target as AtSegment;

            // Reads through DataPointer, while the stacked strategies resolve values through the
            // property collection.
            return GetContentFromCategorySeries(path, segmentTarget.Category, segmentTarget.Series, ambientContext)?.Number.Value;
        }

        /// <summary>
        /// 100% stacks: AtZero, and any target without a category, sits at level 0.
        /// </summary>
        static double? GetValueStacked100(IInteractionTarget target, SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            if(target is AtZero || !(target is ICategoryTarget))
            {
                return 0;
            }

            var categoryTarget = target as ICategoryTarget;

            var resolver = new SyntaxPropertyResolver(properties, ambientContext, calculations);

            // seriesItems is deferred, so each sum below enumerates the category and resolves its
            // values again.
            var seriesItems = GetSeriesItemsFromCategory(path, categoryTarget.Category, resolver);

            switch(target)
            {
                case AtSegment segmentTarget:
                    {
                        // A segment's level is the running sum of the items TakeUntil yields up to
                        // the targeted series, divided by the category sum: a running sum of 3
                        // over a total of 12 gives 0.25.
                        var sumOfStackedUntil = seriesItems.TakeUntil(x => x.Key == segmentTarget.Series).Select(x => ExtractValue(x.Content)).NullableSum();

                        if(!sumOfStackedUntil.HasValue)
                        {
                            return null;
                        }

                        var sumOfCategory = seriesItems.Select(x => ExtractValue(x.Content)).NullableSum();

                        if(!sumOfCategory.HasValue)
                        {
                            return null;
                        }

                        return sumOfStackedUntil.Value / sumOfCategory.Value;
                    }
                // The top of a 100% stack is the whole, 1, and the bottom is 0, so neither needs
                // any data.
                case AtStackTop _:
                    {
                        return 1;
                    }
                case AtStackBottom _:
                    {
                        return 0;
                    }
                case AtStackNet _:
                    {
                        var sumOfCategory = seriesItems.Select(x => ExtractValue(x.Content)).NullableSum();

                        if(!sumOfCategory.HasValue)
                        {
                            return null;
                        }

                        // The net is taken as a share of the same total that the segments use, so it
                        // matches the other 100% targets.
                        return sumOfCategory.Value / sumOfCategory.Value;
                    }
                // Other category targets have no 100% level.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Stacked areas: AtZero and non-category targets are 0, top and net both take the full
        /// category sum, and AtStackBottom falls to the default null.
        /// </summary>
        static double? GetValueStackedArea(IInteractionTarget target, SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            if(target is AtZero || !(target is ICategoryTarget))
            {
                return 0;
            }

            var categoryTarget = target as ICategoryTarget;

            var resolver = new SyntaxPropertyResolver(properties, ambientContext, calculations);

            var seriesItems = GetSeriesItemsFromCategory(path, categoryTarget.Category, resolver);

            double? calculation;

            switch(target)
            {
                case AtSegment segmentTarget:
                    // Running sum of the series up to the targeted one, the same as for stacked
                    // columns.
                    calculation = seriesItems.TakeUntil(x => x.Key == segmentTarget.Series).Select(x => ExtractValue(x.Content)).NullableSum();
                    break;
                case AtStackTop _:
                    calculation = seriesItems.Select(x => ExtractValue(x.Content)).NullableSum();
                    break;
                case AtStackNet _:
                    calculation = seriesItems.Select(x => ExtractValue(x.Content)).NullableSum();
                    break;
                default:
                    calculation = null;
                    break;
            }

            return calculation;
        }

        /// <summary>
        /// Stacked columns, bars and Mekko: positive values stack upward and negative values
        /// downward from zero.
        /// </summary>
        static double? GetValueStacked(IInteractionTarget target, SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            // AtZero, and any target without a category, is level 0.
            if(target is AtZero || !(target is ICategoryTarget))
            {
                return 0;
            }

            var categoryTarget = target as ICategoryTarget;

            var resolver = new SyntaxPropertyResolver(properties, ambientContext, calculations);

            var seriesItems = GetSeriesItemsFromCategory(path, categoryTarget.Category, resolver);

            switch(target)
            {
                case AtSegment segmentTarget:
                    {
                        // A segment's level is the running sum of the series that TakeUntil yields
                        // up to the target, with signs kept.
                        return seriesItems.TakeUntil(x => x.Key == segmentTarget.Series).Select(x => ExtractValue(x.Content)).NullableSum();
                    }
                case AtStackTop _:
                    {
                        // The stack top adds only positive values, and the lifted comparison drops
                        // nulls too: values 3, -2 and 5 give 8.
                        return seriesItems.Select(x => ExtractValue(x.Content)).Where(x => x > 0).NullableSum();
                    }
                case AtStackBottom _:
                    {
                        // The bottom adds only negative values, -2 in that example; with no
                        // negatives, GetValueOrDefault turns the null sum into 0.
                        var negativeSum = seriesItems.Select(x => ExtractValue(x.Content)).Where(x => x < 0).NullableSum();

                        return negativeSum.GetValueOrDefault();
                    }
                case AtStackNet _:
                    {
                        // Net sums all numeric values: 3, -2 and 5 give 6.
                        return seriesItems.Select(x => ExtractValue(x.Content)).NullableSum();
                    }
                // Other category targets have no stacked level.
                default:
                    return null;
            }
        }


        /// <summary>
        /// The sum of the runs in the format and style of the first; null when there is none.
        /// </summary>
        static NumberRun? SumRuns(IReadOnlyList<NumberRun> runs)
        {
            if(runs.Count == 0)
            {
                return null;
            }

            // Runs 3 and 4 give 7 in the number format and style of the first run; the formats of
            // later runs are not used.
            return new NumberRun(new Number(runs.Sum(x => x.Number.Value), runs[0].Number.CompositeFormat), runs[0].TextStyle);
        }

        /// <summary>
        /// The From target's series supplies the format, and To is tried only when From yields
        /// none, so the result is null only when both fail.
        /// </summary>
        static LabelFormat? ResolveLabelFormat(LevelDifferenceAuxiliaryAnnotation annotation, SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            var resolvedFormat = GetFormat(annotation.From, path, ambientContext, properties, calculations);

            if(resolvedFormat == null)
            {
                resolvedFormat = GetFormat(annotation.To, path, ambientContext, properties, calculations);
            }

            return resolvedFormat;
        }
        #endregion Static methods
    }
}
