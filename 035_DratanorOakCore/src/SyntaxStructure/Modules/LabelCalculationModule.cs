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
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.SyntaxStructure.Modules
{
    public static partial class LabelCalculationModule
    {
        public static readonly ITextContent NOT_AVAILABLE = new TextRun("n/a", TextStyle.Empty);
        public static readonly ITextContent PERCENT_FROM_ZERO = new TextRun("% from zero", TextStyle.Empty);

        #region Static methods

        public static FromToCalculation Calculate(SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            var plotKind = PlotKindForNode(path);

            if(!plotKind.HasValue)
            {
                // Returning null leaves the label uncalculated. It does not show a zero.
                return null; // Cannot decisively plot kind yet.
            }

            var labelAnnotation = path.GetClosest<IAuxiliarySyntaxAnnotation>();

            if(!labelAnnotation.HasValue)
            {
                return null;
            }

            if(labelAnnotation.Value.Annotation is LevelDifferenceAuxiliaryAnnotation annotation)
            {
                // Waterfall levels depend on the running sums of the bars, so they are computed by
                // their own module and not by GetValue.
                if(plotKind == PlotKind.Waterfall)
                {
                    return CalculateLevelDifferenceWaterfall(annotation, path, ambientContext, properties, calculations);
                }

                return CalculateLevelDifference(annotation, plotKind.Value, path, ambientContext, properties, calculations);
            }

            return null; // Unknown auxiliary annotation.
        }

        public static NumberRun GetContentFromCategorySeries(ISyntaxNodePath path, StructureDimensionKey categoryKey, SeriesKey seriesKey, ISyntaxAmbientContext ambientContext)
        {
            var result = GetSeriesNodesInCategory(path, categoryKey).Where(x => x.Annotation.Key == seriesKey).FirstOrDefault();

            if(result == null)
            {
                return null;
            }
            else
            {
                return (result.GetData(ambientContext).GetOrDefault() as NumberRun);
            }
        }

        public static ITextContent GetDataForSeries(SyntaxNodePath<ILabelAnnotation> path, ISyntaxPropertyCollection properties, ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations)
        {
            var seriesParent = path.Parent;

            // The label may sit on a scatter data point, and in that case the value is read from
            // the point node rather than from a series.
            if(seriesParent.HasValue && seriesParent.Value.Current.Annotation is ScatterDataPointAnnotation)
            {
                // In semantics for label on scatter datapoints, handling of series might have already been handled, so make
                // sure to read series value from the right node.

                return properties.ResolveValue<ITextContent, DataProperty>(seriesParent.Value, ambientContext, calculations);
            }

            var series = path.GetClosest<IPlotSeriesAnnotation>();

            if(!series.HasValue)
            {
                return EmptyRun.Default;
            }

            return properties.ResolveValue<ITextContent, DataProperty>(series.Value, ambientContext, calculations);
        }

        public static ITextContent GetNameForSeries(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext)
        {
            var series = path.GetClosest<IPlotSeriesAnnotation>();

            if(!series.HasValue)
            {
                return EmptyRun.Default;
            }

            SeriesKey seriesKey = series.Value.Annotation.Key;

            // A key without a valid external definition gives an empty name instead of failing the
            // lookup.
            if(!ambientContext.ValidateExternalReference<SeriesKey, SeriesDefinition>(seriesKey))
            {
                return EmptyRun.Default;
            }

            return ambientContext.ResolveExternalReference<SeriesKey, SeriesDefinition>(seriesKey).SeriesName.Value;
        }

        public static ITextContent GetPercentForSeries(SyntaxNodePath<ILabelAnnotation> path, ISyntaxPropertyCollection properties, ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations)
        {
            var series = path.GetClosest<IPlotSeriesAnnotation>();

            if(!series.HasValue)
            {
                return EmptyRun.Default;
            }

            var content = properties.ResolveValue<ITextContent, DataProperty>(series.Value, ambientContext, calculations);

            if(!(content is NumberRun number))
            {
                return EmptyRun.Default;
            }

            var format = number.Number.CompositeFormat;

            var total = GetSumOfSeriesInCategory(path, properties, ambientContext, calculations);

            // A zero total would make every share undefined, so a zero in the series' own format
            // is shown in its place.
            if(total.IsCloseTo(0))
            {
                return new NumberRun(new Number(0, format), number.TextStyle);
            }

            // Shares use absolute values on both sides, so negative series still give positive
            // parts of a total built from magnitudes. Example: values -2 and 6 give -2 a share of
            // 2 / 8 = 0.25.
            var percent = Math.Abs(number.Number.Value) / total;

            var percentFormat = CompositeNumberFormat.CreatePercent(format.LocalizationInfo);

            return new NumberRun(new Number(percent, percentFormat), number.TextStyle);
        }

        public static NumberRun GetPercentNumberRun(FromToCalculation calculation)
        {
            // From is not checked for zero, so a zero start gives an infinite or NaN percentage.
            // Example: from 80 to 100 gives +0.25.
            var value = (calculation.To - calculation.From) / calculation.From;

            var format = CompositeNumberFormat.CreateSignedPercent(calculation.Format.NumberFormat.LocalizationInfo);

            return new NumberRun(new Number(value, format), calculation.Format.TextStyle);
        }

        public static IEnumerable<SyntaxNodePath<IPlotSeriesAnnotation>> GetSeriesNodesInCategory(ISyntaxNodePath path, StructureDimensionKey categoryKey)
        {
            return path.PlotNodesForCross().Where(x =>
                {
                    var currentCategoryKey = x.GetPlotCategoryKey();

                    // Plot nodes without a category key never match, not even a key that is itself
                    // empty.
                    return currentCategoryKey.HasValue && currentCategoryKey == categoryKey;
                }).SelectMany(x => x.GetDescendents<IPlotSeriesAnnotation>(limit: -1));
        }

        public static IEnumerable<NumberRun> GetSeriesValuesForCategory(ISyntaxNodePath path, StructureDimensionKey categoryKey, ISyntaxPropertyResolver properties)
        {
            return GetSeriesNodesInCategory(path, categoryKey).Select(s => properties.ResolveValue<ITextContent, DataProperty>(s.NodePath)).OfType<NumberRun>();
        }

        public static double GetSumOfSeriesInCategory(SyntaxNodePath<ILabelAnnotation> path, ISyntaxPropertyCollection properties, ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations)
        {
            var plot = path.GetClosest<IPlotSyntaxAnnotation>();

            if(!plot.HasValue)
            {
                return 0; // Unexpected.
            }

            // The limit of -1 is passed so that series nested at any depth are included.
            // Non-numeric contents are skipped.
            return plot.Value.GetDescendents<IPlotSeriesAnnotation>(limit: -1)
                .Select(x => properties.ResolveValue<ITextContent, DataProperty>(x, ambientContext, calculations)).OfType<NumberRun>()
                .Sum(run => Math.Abs(run.Number.Value));
        }

        public static NumberRun GetValueJumpNumberRun(IEnumerable<NumberRun> fromNumberRuns, IEnumerable<NumberRun> toNumberRuns)
        {
            var value = GetValueJumpValue(fromNumberRuns, toNumberRuns);

            var style = ValueJumpLabelStyleFormat.GetStyle(fromNumberRuns, toNumberRuns);

            var format = CompositeNumberFormat.CreateSigned(ValueJumpLabelStyleFormat.GetFormat(fromNumberRuns, toNumberRuns).LocalizationInfo);

            return new NumberRun(new Number(value, format), style);
        }

        public static NumberRun GetValueJumpNumberRun(Maybe<NumberRun> fromNumberRun, Maybe<NumberRun> toNumberRun)
        {
            var value = GetValueJumpValue(fromNumberRun, toNumberRun);

            var style = ValueJumpLabelStyleFormat.GetStyle(fromNumberRun, toNumberRun);

            var format = CompositeNumberFormat.CreateSigned(ValueJumpLabelStyleFormat.GetFormat(fromNumberRun, toNumberRun).LocalizationInfo);

            return new NumberRun(new Number(value, format), style);
        }

        public static double? GetValueJumpPercent(IEnumerable<NumberRun> fromNumberRuns, IEnumerable<NumberRun> toNumberRuns)
        {
            var fromValue = fromNumberRuns.SumOfValues();

            // Without any start value no percentage can be formed. A missing end value counts as
            // zero, so the result is -100%.
            if(!fromValue.HasValue)
            {
                return null;
            }
            else if(fromValue.Value.IsCloseTo(0))
            {
                // A start value near zero has no meaningful percentage, so null is returned and
                // the label shows the n/a text.
                return null; // n/a
            }

            var toValue = toNumberRuns.SumOfValues();

            // The percentage is divided by the size of the start value, so the sign follows the
            // direction of the change even when the start is negative. Example: from -50 to -25
            // gives +0.5.
            return (toValue.GetValueOrDefault() - fromValue.Value) / Math.Abs(fromValue.Value);
        }

        public static double? GetValueJumpPercent(Maybe<NumberRun> fromNumberRun, Maybe<NumberRun> toNumberRun)
        {
            if(!fromNumberRun.HasValue)
            {
                return null;
            }

            var fromValue = fromNumberRun.Value.Number.Value;

            if(fromValue.IsCloseTo(0))
            {
                return null; // n/a
            }

            double? toValue = null;

            if(toNumberRun.HasValue)
            {
                toValue = toNumberRun.Value.Number.Value;
            }

            // A missing end value counts as zero, which turns a start of 40 into a change of -1
            // (-100%).
            return (toValue.GetValueOrDefault() - fromValue) / Math.Abs(fromValue);
        }

        public static IRun GetValueJumpPercentRun(IEnumerable<NumberRun> fromNumberRuns, IEnumerable<NumberRun> toNumberRuns)
        {
            var valueJumpPercent = GetValueJumpPercent(fromNumberRuns, toNumberRuns);

            if(!valueJumpPercent.HasValue)
            {
                // Any case without a percentage is shown as the literal text NaN, with an empty
                // style.
                return new TextRun("NaN", TextStyle.Empty);
            }

            var style = ValueJumpLabelStyleFormat.GetStyle(fromNumberRuns, toNumberRuns);

            var format = CompositeNumberFormat.CreateSignedPercent(ValueJumpLabelStyleFormat.GetFormat(fromNumberRuns, toNumberRuns).LocalizationInfo);

            return new NumberRun(new Number(valueJumpPercent.Value, format), style);
        }

        public static IRun GetValueJumpPercentRun(Maybe<NumberRun> fromNumberRun, Maybe<NumberRun> toNumberRun)
        {
            var valueJumpPercent = GetValueJumpPercent(fromNumberRun, toNumberRun);

            if(!valueJumpPercent.HasValue)
            {
                return new TextRun("NaN", TextStyle.Empty);
            }

            var style = ValueJumpLabelStyleFormat.GetStyle(fromNumberRun, toNumberRun);

            var format = CompositeNumberFormat.CreateSignedPercent(ValueJumpLabelStyleFormat.GetFormat(fromNumberRun, toNumberRun).LocalizationInfo);

            return new NumberRun(new Number(valueJumpPercent.Value, format), style);
        }

        public static double GetValueJumpValue(IEnumerable<NumberRun> fromNumberRuns, IEnumerable<NumberRun> toNumberRuns)
        {
            var fromValue = fromNumberRuns.SumOfValues();
            var toValue = toNumberRuns.SumOfValues();

            // A missing side counts as zero, so a jump from nothing to 30 is +30.
            return toValue.GetValueOrDefault() - fromValue.GetValueOrDefault();
        }

        public static double GetValueJumpValue(Maybe<NumberRun> fromNumberRun, Maybe<NumberRun> toNumberRun)
        {
            double? fromValue = null;
            double? toValue = null;

            if(fromNumberRun.HasValue)
            {
                fromValue = fromNumberRun.Value.Number.Value;
            }
            if(toNumberRun.HasValue)
            {
                toValue = toNumberRun.Value.Number.Value;
            }
            return toValue.GetValueOrDefault() - fromValue.GetValueOrDefault();
        }

        public static NumberRun GetValueNumberRun(FromToCalculation calculation)
        {
            var value = calculation.To - calculation.From;

            return new NumberRun(new Number(value, calculation.Format.NumberFormat), calculation.Format.TextStyle);
        }

        static FromToCalculation CalculateLevelDifference(LevelDifferenceAuxiliaryAnnotation annotation, PlotKind plotKind, SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            var from = GetValue(annotation.From, path, plotKind, ambientContext, properties, calculations);

            // Both ends must resolve, or no calculation is produced. The format is only looked up
            // once both values exist.
            if(!from.HasValue)
            {
                return null;
            }

            var to = GetValue(annotation.To, path, plotKind, ambientContext, properties, calculations);

            if(!to.HasValue)
            {
                return null;
            }

            var format = ResolveLabelFormat(annotation, path, ambientContext, properties, calculations);

            var textStyle = format?.TextStyle ?? TextStyle.Empty;
            var compositeFormat = format?.NumberFormat ?? CompositeNumberFormat.Default;

            // The difference is shown with an explicit sign. Only the localization of the source
            // format is kept; its digits and other settings are dropped.
            var compositeNumberFormat = CompositeNumberFormat.CreateSigned(compositeFormat.LocalizationInfo);

            return new FromToCalculation(from.Value, to.Value, new LabelFormat(compositeNumberFormat, textStyle));
        }

        static FromToCalculation CalculateLevelDifferenceWaterfall(LevelDifferenceAuxiliaryAnnotation annotation, SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            var format = ResolveLabelFormat(annotation, path, ambientContext, properties, calculations);

            var textStyle = format?.TextStyle ?? TextStyle.Empty;
            var compositeFormat = format?.NumberFormat ?? CompositeNumberFormat.Default;

            var compositeNumberFormat = CompositeNumberFormat.CreateSigned(compositeFormat.LocalizationInfo);

            var values = WaterfallLevelDifferenceModule.CalculateValues(annotation, path, ambientContext, properties, calculations);

            if(!values.HasValue)
            {
                // When the waterfall values cannot be resolved, the label still gets the resolved
                // format but shows a zero difference.
                return new FromToCalculation(0, 0, new LabelFormat(compositeNumberFormat, textStyle));
            }

            var from = values.Value.From;
            var to = values.Value.To;

            return new FromToCalculation(from, to, new LabelFormat(compositeNumberFormat, textStyle));
        }

        static double? ExtractValue(ITextContent value)
        {
            if(!(value is NumberRun number))
            {
                return null;
            }

            return number.Number.Value;
        }

        static LabelFormat GetFormat(ICategoryTarget target, SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            var resolver = new SyntaxPropertyResolver(properties, ambientContext, calculations);

            // Resolve series for level difference (i.e. that we're basing everything off of one series for this to work as intended, even for stacked/mekko plots).

            var seriesGenerator = GetSeriesNodesInCategory(path, target.Category);

            // With no series in the category there is nothing to copy a format from, so the caller
            // falls back to the default format.
            if(seriesGenerator.IsEmpty())
            {
                return null;
            }

            var seriesNodes = seriesGenerator.Select(s => (s.Annotation.Key, s));

            ITextContent value = null;

            switch(target)
            {
                // A segment target takes its format from its own series, and a stack top uses the
                // last series in the category. Other targets use the first series.
                case AtSegment segmentTarget: value = seriesNodes.FirstOrDefault(x => x.Key == segmentTarget.Series).PipeIfNotNull(node => resolver.ResolveValue<ITextContent, DataProperty>(node.s)); break;
                case AtStackTop _: value = seriesNodes.LastOrDefault().PipeIfNotNull(node => resolver.ResolveValue<ITextContent, DataProperty>(node.s)); break;
                default: value = seriesNodes.FirstOrDefault().PipeIfNotNull(node => resolver.ResolveValue<ITextContent, DataProperty>(node.s)); break;
            }

            if(!(value is NumberRun number))
            {
                return null;
            }

            var textStyle = number.TextStyle;
            var compositeFormat = number.Number.CompositeFormat;

            return new LabelFormat(compositeFormat, textStyle);
        }

        static LabelFormat GetFormat(IInteractionTarget target, SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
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

        static IEnumerable<SeriesItem> GetSeriesItemsFromCategory(SyntaxNodePath<ILabelAnnotation> path, StructureDimensionKey categoryKey, ISyntaxPropertyResolver properties)
        {
            return GetSeriesNodesInCategory(path, categoryKey)
                .Select(s => (s.Annotation.Key, properties.ResolveValue<ITextContent, DataProperty>(s.NodePath))).Select(s => new SeriesItem(s.Key, s.Item2));
        }

        static double? GetValue(IInteractionTarget target, SyntaxNodePath<ILabelAnnotation> path, PlotKind plotKind, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            // Each plot kind measures stack positions differently. Unknown kinds are logged and
            // give null, so no label is calculated.
            switch(plotKind)
            {
                case PlotKind.LinePlot:
                case PlotKind.ClusteredColumn:
                case PlotKind.ClusteredBar:
                    return GetValueRegular(target, path, ambientContext);
                case PlotKind.Bar:
                case PlotKind.StackedColumn:
                case PlotKind.Mekko:
                    return GetValueStacked(target, path, ambientContext, properties, calculations);
                case PlotKind.AreaPlot:
                    return GetValueStackedArea(target, path, ambientContext, properties, calculations);
                case PlotKind.Stacked100Column:
                case PlotKind.Stacked100Bar:
                case PlotKind.Stacked100AreaPlot:
                case PlotKind.Mekko100:
                    return GetValueStacked100(target, path, ambientContext, properties, calculations);
                default:
                    Logging.Logger.Log(new NotSupportedException($"Unknown plotKind: [{plotKind}]"));
                    return null;
            }
        }

        static double? GetValueRegular(IInteractionTarget target, SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext)
        {
            if(target is AtZero)
            {
                return 0;
            }

            // Line and clustered plots have no stacks, so only a direct segment or zero can be
            // resolved. Stack targets give null.
            if(!(target is AtSegment))
            {
                return null;
            }

            var segmentTarget = target as AtSegment;

            var value = GetContentFromCategorySeries(path, segmentTarget.Category, segmentTarget.Series, ambientContext);

            if(!(value is NumberRun numberRun))
            {
                return null;
            }

            return numberRun.Number.Value;
        }

        static double? GetValueStacked100(IInteractionTarget target, SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            // Targets that are not tied to a category have no stack to measure, so they are
            // treated like zero in the stacked kinds.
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
                        // Sums the segment's own value together with every series stacked before
                        // it, so the ratio is the share of the category total up to the top of
                        // that segment. Example: values 2, 3, 5 with target on the second series
                        // gives (2 + 3) / 10 = 0.5.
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

                        // The category sum is not checked for zero here, so a category whose
                        // values cancel out divides by zero.
                        return sumOfStackedUntil.Value / sumOfCategory.Value;
                    }
                case AtStackTop _:
                    {
                        // In a 100% stack the top edge is always the full share, and the bottom
                        // edge is always zero, so neither needs the series values.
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

                        // Stack net returns the raw category sum and not a share, so it is on a
                        // different scale from the other 100% targets.
                        return sumOfCategory.Value;
                    }
                default:
                    return null;
            }
        }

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
                    // Area plots stack every value, signed, so the top and the net value are the
                    // same sum. There is no case for the stack bottom here, so that target
                    // resolves to null.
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

        static double? GetValueStacked(IInteractionTarget target, SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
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
                        // TakeUntil includes the matching series, so the result is the running
                        // total at the end of that segment. If the series key is never found, the
                        // sum covers every series in the category.
                        return seriesItems.TakeUntil(x => x.Key == segmentTarget.Series).Select(x => ExtractValue(x.Content)).NullableSum();
                    }
                case AtStackTop _:
                    {
                        // The stack top counts only positive values, because negative segments are
                        // drawn below the axis. Example: 4, -2, 3 gives 7, and the stack bottom
                        // gives -2.
                        return seriesItems.Select(x => ExtractValue(x.Content)).Where(x => x > 0).NullableSum();
                    }
                case AtStackBottom _:
                    {
                        var negativeSum = seriesItems.Select(x => ExtractValue(x.Content)).Where(x => x < 0).NullableSum();

                        // A category with no negative values has no negative sum, so the bottom
                        // falls back to zero.
                        return negativeSum.GetValueOrDefault();
                    }
                case AtStackNet _:
                    {
                        return seriesItems.Select(x => ExtractValue(x.Content)).NullableSum();
                    }
                default:
                    return null;
            }
        }

        static PlotKind? PlotKindForNode(ISyntaxNodePath nodePath)
        {
            var annotation = nodePath.Current.Annotation;

            switch(annotation)
            {
                case IPlotSyntaxAnnotation plotAnnotation: return plotAnnotation.PlotKind;

                case PlotCrossAnnotation crossAnnotation: return crossAnnotation.PlotKind;

                // Walks up the path until a plot or cross node names the kind. The result is null
                // when the root is reached without one.
                default: return nodePath.Parent.HasValue ? PlotKindForNode(nodePath.Parent.Value) : default(PlotKind?);
            }
        }

        static LabelFormat ResolveLabelFormat(LevelDifferenceAuxiliaryAnnotation annotation, SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            // The format comes from the From end first, and the To end is used only when From has
            // no numeric value.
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
