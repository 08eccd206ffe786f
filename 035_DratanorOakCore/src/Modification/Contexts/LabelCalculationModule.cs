/*
 * Computes the start and end values and the label format for a level-difference label on a plot.
 * Calculate takes the plot kind and the auxiliary annotation from the closest annotations on the
 * path, and it proceeds only for a level-difference annotation. Each of the two targets becomes a
 * number according to the plot kind: the segment's own value, cumulative sums, or shares of the
 * stack total. Series values come from the sibling series nodes of the auxiliary node for the
 * target's category, and the format is copied from a number found at a target.
 */
using System.Collections.Generic;
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.NumberFormatting;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Logging;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.SyntaxStructure.Modules;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public static class LabelCalculationModule
    {
        public static readonly ITextContent PERCENT_FROM_ZERO = new TextRun("% from zero", TextStyle.Empty);
        public static readonly ITextContent NOT_AVAILABLE = new TextRun("n/a", TextStyle.Empty);

        public static FromToCalculation Calculate(
            ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            // A null result means no label is computed. A missing plot annotation, a missing
            // auxiliary annotation and any auxiliary annotation other than a level difference all
            // return null.
            var plotKind = path.GetClosest<IPlotSyntaxAnnotation>().PipeNullable(x => x.Annotation.PlotKind);

            if (!plotKind.HasValue)
                return null;

            var auxiliary = path.GetClosest<IAuxiliarySyntaxAnnotation>();

            if (!auxiliary.HasValue)
                return null;

            if ((auxiliary.Value.Annotation as LevelDifferenceAuxiliaryAnnotation) is LevelDifferenceAuxiliaryAnnotation annotation)
                return CalculateLevelDifference(
                    annotation, plotKind.Value, path, ambientContext, properties, calculations);

            return null;
        }

        private static FromToCalculation CalculateLevelDifference(
            LevelDifferenceAuxiliaryAnnotation annotation, PlotKind plotKind, ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            // Both ends are evaluated with the same plot kind, so they share units: absolute
            // values for regular and stacked kinds, and shares of the total for 100% kinds.
            var valueFrom = GetValue(annotation.From, path, annotation.AuxiliaryKey, plotKind, ambientContext, properties, calculations);
            var valueTo = GetValue(annotation.To, path, annotation.AuxiliaryKey, plotKind, ambientContext, properties, calculations);

            // The From target's format wins. The To target's format is used only when From gives
            // none, and the defaults below apply when neither does.
            var format =
                GetFormat(annotation.From, path, annotation.AuxiliaryKey, ambientContext, properties, calculations) ??
                GetFormat(annotation.To, path, annotation.AuxiliaryKey, ambientContext, properties, calculations);
            var style = format?.TextStyle ?? TextStyle.Empty;
            var compositeNumberFormat = format?.NumberFormat ?? CompositeNumberFormat.Default;
            // Only the localization info of the found format carries over into the signed format
            // used for the label; the text style is kept separately.
            var x = CompositeNumberFormat.CreateSigned(compositeNumberFormat.LocalizationInfo);

            return new FromToCalculation(valueFrom, valueTo, new LabelFormat(x, style));
        }

        /// <summary>
        /// Content that is not a NumberRun, including null, counts as zero, so text and unresolved
        /// values add nothing to the sums below.
        /// </summary>
        private static double ExtractValue(ITextContent value)
        {
            return (value as NumberRun)?.Number.Value ?? 0.0;
        }

        /// <summary>
        /// Picks the series item the target points at: the matching series for a segment, the last
        /// item for the stack top, and the first item for any other category target. Returns null
        /// when there is no such item or when its content is not a number.
        /// </summary>
        private static LabelFormat GetFormat(
            ICategoryTarget target, ISyntaxNodePath path, ModifierAuxiliaryKey auxiliaryKey, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            var syntaxPropertyResolver = new SyntaxPropertyResolver(properties, ambientContext, calculations);
            var seriesItems = GetSeriesItemsFromCategory(path, auxiliaryKey, target.Category, syntaxPropertyResolver);

            var text =
                target is AtSegment segment ? seriesItems.FirstOrDefault(x => x.Key == segment.Series)?.Content :
                target is AtStackTop ? seriesItems.LastOrDefault()?.Content :
                seriesItems.FirstOrDefault()?.Content;

            return (text as NumberRun) is NumberRun number ? new LabelFormat(number.Number.CompositeFormat, number.TextStyle) : null;
        }

        private static LabelFormat GetFormat(
            IInteractionTarget target, ISyntaxNodePath path, ModifierAuxiliaryKey auxiliaryKey, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            if (target is ICategoryTarget category)
                return GetFormat(category, path, auxiliaryKey, ambientContext, properties, calculations);

            // Non-category targets are logged instead of thrown, so the caller falls back to the
            // other target's format or to the defaults.
            Logger.Log(new System.NotSupportedException($"Unknown target: [{target.GetType()}]"));
            return null;
        }

        private static IEnumerable<SeriesItem> GetSeriesItemsFromCategory(
            ISyntaxNodePath path, ModifierAuxiliaryKey auxiliaryKey, StructureDimensionKey categoryKey, ISyntaxPropertyResolver properties)
        {
            // Items come back in sibling order, and the cumulative sums below depend on that
            // order. The query is lazy, so each enumeration resolves the DataProperty values
            // again; a segment in a 100% plot enumerates it twice.
            var siblings = path.GetAuxiliaryNodeForCategory(auxiliaryKey, categoryKey).PipeMaybe(x => x.GetSiblings<IPlotSeriesAnnotation>());

            if (!siblings.HasValue)
                return Enumerable.Empty<SeriesItem>();

            return from s in siblings.Value
                   let item = (Key: s.Annotation.Key, Content: properties.ResolveValue<ITextContent, DataProperty>(s.NodePath))
                   select new SeriesItem(item.Key, item.Content);
        }

        private static double GetValue(
            IInteractionTarget target, ISyntaxNodePath path, ModifierAuxiliaryKey auxiliaryKey, PlotKind plotKind, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            // Line and clustered kinds use a single segment's value, the stacked kinds use sums
            // over the category's series, and the 100% kinds use shares of the category total.
            switch (plotKind)
            {
                case PlotKind.LinePlot:
                case PlotKind.ClusteredBar:
                case PlotKind.ClusteredColumn:
                {
                    return GetValueRegular(target, path, auxiliaryKey, ambientContext);
                }

                case PlotKind.Bar:
                case PlotKind.StackedColumn:
                case PlotKind.AreaPlot:
                case PlotKind.Waterfall:
                case PlotKind.Mekko:
                {
                    return GetValueStacked(target, path, auxiliaryKey, ambientContext, properties, calculations);
                }

                case PlotKind.Stacked100Bar:
                case PlotKind.Stacked100AreaPlot:
                case PlotKind.Stacked100Column:
                case PlotKind.Mekko100:
                {
                    return GetValueStacked100(target, path, auxiliaryKey, ambientContext, properties, calculations);
                }

                default:
                {
                    // Unknown plot kinds are logged and yield 0.0 instead of throwing, so a label
                    // is still produced.
                    Logger.Log(new System.NotSupportedException($"Unknown plotKind: [{plotKind}]"));
                    return 0.0;
                }
            }
        }

        private static double GetValueRegular(IInteractionTarget target, ISyntaxNodePath path, ModifierAuxiliaryKey auxiliaryKey, ISyntaxAmbientContext ambientContext)
        {
            // In non-stacked plots only a segment has a value of its own. Stack positions and
            // other targets give 0.0, and so does a series without auxiliary content.
            if (!(target is AtSegment actual))
            {
                return 0.0;
            }

            var number = path.GetAuxiliaryContentFromSeries(auxiliaryKey, actual.Category, actual.Series, ambientContext);

            return number.HasValue ? number.Value.Number.Value : 0.0;
        }

        private static double GetValueStacked100(IInteractionTarget target, ISyntaxNodePath path, ModifierAuxiliaryKey auxiliaryKey, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            // Values here are shares of the category's total, so the stack runs from 0.0 at the
            // bottom to 1.0 at the top. Zero and non-category targets give 0.0.
            if ((target is AtZero) || !(target is ICategoryTarget category))
            {
                return 0.0;
            }

            var resolver = new SyntaxPropertyResolver(properties, ambientContext, calculations);
            var seriesItems = GetSeriesItemsFromCategory(path, auxiliaryKey, category.Category, resolver);

            switch (target)
            {
                case AtSegment segment:
                {
                    // The share below a segment is the sum of the items that TakeUntil yields up
                    // to the segment's series, divided by the whole total. For example, 40 before
                    // it out of a total of 100 gives 0.4.
                    var sumBefore = seriesItems.TakeUntil(x => x.Key == segment.Series).Select(x => ExtractValue(x.Content)).Sum();
                    var sumTotal = seriesItems.Select(x => ExtractValue(x.Content)).Sum();
                    return sumBefore / sumTotal;
                }

                // The top of a 100% stack is the full share and the bottom is zero, whatever the
                // values.
                case AtStackTop _:
                {
                    return 1.0;
                }

                case AtStackBottom _:
                {
                    return 0.0;
                }

                case AtStackNet _:
                {
                    // The net is taken as a share of the same total that the segments use, so it
                    // matches the other cases in this method.
                    var sumTotal = seriesItems.Select(x => ExtractValue(x.Content)).Sum();
                    return sumTotal / sumTotal;
                }

                default:
                {
                    return 0.0;
                }
            }
        }

        private static double GetValueStacked(IInteractionTarget target, ISyntaxNodePath path, ModifierAuxiliaryKey auxiliaryKey, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            // Zero and non-category targets sit at 0.0, the baseline of the stack.
            if ((target is AtZero) || !(target is ICategoryTarget category))
            {
                return 0.0;
            }

            var resolver = new SyntaxPropertyResolver(properties, ambientContext, calculations);
            var seriesItems = GetSeriesItemsFromCategory(path, auxiliaryKey, category.Category, resolver);

            switch (target)
            {
                case AtSegment segment:
                {
                    // A segment's level is the running sum of the items that TakeUntil yields up
                    // to its series, so it depends on sibling order.
                    var sumBefore = seriesItems.TakeUntil(x => x.Key == segment.Series).Select(x => ExtractValue(x.Content)).Sum();
                    return sumBefore;
                }

                case AtStackTop _:
                {
                    // Positive and negative values stack away from zero separately. For values 5,
                    // -2 and 3, the top is 8, the bottom is -2 and the net is 6.
                    var sumPositives = seriesItems.Select(x => ExtractValue(x.Content)).Where(x => x > 0.0).Sum();
                    return sumPositives;
                }

                case AtStackBottom _:
                {
                    // Only negative values count toward the bottom, so a stack with no negatives
                    // has its bottom at 0.0.
                    var sumNegatives = seriesItems.Select(x => ExtractValue(x.Content)).Where(x => x < 0.0).Sum();
                    return sumNegatives;
                }

                case AtStackNet _:
                {
                    // The net adds positives and negatives together and lies between the bottom
                    // and the top.
                    var sumTotal = seriesItems.Select(x => ExtractValue(x.Content)).Sum();
                    return sumTotal;
                }

                default:
                {
                    // Any other category target falls back to the baseline.
                    return 0.0;
                }
            }
        }
    }
}
