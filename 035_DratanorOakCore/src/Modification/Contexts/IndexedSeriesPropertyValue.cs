/*
 * Turns a series value into an index relative to the first category of its plot: the base category
 * shows IndexValue itself, and every other category shows IndexValue × current / base value. It
 * locates the value's series, its category and the parent data node from the property path, then
 * finds the series with the same key in the first category to read the base value. When the path
 * lacks any of these, the chained value passes through unchanged; non-numeric values become an
 * empty run.
 */
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public class IndexedSeriesPropertyValue : ISyntaxPropertyValue<ITextContent>
    {
        public IndexedSeriesPropertyValue(double indexValue)
        {
            IndexValue = indexValue;
        }

        public double IndexValue { get; }

        /// <summary>
        /// With IndexValue 100, current 150 and base 120, the result is 125. A base close to zero
        /// gives 0 so the division cannot blow up.
        /// </summary>
        private double Calculate(double currentValue, double firstValue)
        {
            if (firstValue.IsCloseTo(0))
            {
                return 0;
            }

            return IndexValue * currentValue / firstValue;
        }

        private ITextContent CalculateValue(NumberRun currentValue, ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<ITextContent> chainedProperty, ISyntaxCalculationResultCollection calculations)
        {
            var trail = Trail(chainedProperty.Path);
            if (!trail.HasValue)
            {
                return chainedProperty.ResolveValue(ambientContext, calculations);
            }

            var (dataPath, category, series) = trail.Value;
            var seriesKey = series.Annotation.Key;

            // The first category under the data node serves as the base for the index.
            var pointCategory = dataPath.GetDirectDescendents<PlotCategoryAnnotation>().First();
            // Categories are matched by structure dimension key, so the base category itself
            // displays exactly IndexValue.
            if (category.Annotation.StructureDimensionKey == pointCategory.Annotation.StructureDimensionKey)
            {
                // The number keeps the current value's composite format, but the text style is
                // reset to empty.
                return new NumberRun(new Number(IndexValue, currentValue.Number.CompositeFormat), TextStyle.Empty);
            }

            // When the base series or its numeric value is missing, the base defaults to 0, and
            // Calculate then yields 0.
            var firstValue = SeriesInCategory(pointCategory, seriesKey)
                .PipeMaybe(c => DataPointer.GetData(c, ambientContext).As<NumberRun>().PipeNullable(x => x.Number.Value)).GetValueOrDefault(0);

            return new NumberRun(new Number(Calculate(currentValue.Number.Value, firstValue), currentValue.Number.CompositeFormat), TextStyle.Empty);
        }

        private ITextContent ResolveContent(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<ITextContent> chainedProperty, ISyntaxCalculationResultCollection calculations)
        {
            var currentValue = chainedProperty.ResolveValue(ambientContext, calculations).As<NumberRun>();
            if (!currentValue.HasValue)
            {
                return EmptyRun.Default;
            }

            return CalculateValue(currentValue.Value, ambientContext, chainedProperty, calculations);
        }

        private Maybe<SyntaxNodePath<IPlotSeriesAnnotation>> SeriesInCategory(SyntaxNodePath<PlotCategoryAnnotation> category, SeriesKey seriesKey)
        {
            // Only the first plot annotation under the category is searched, and the series with a
            // matching key is taken from it.
            return category.GetDirectDescendents<IPlotSyntaxAnnotation>().MaybeFirst().PipeMaybe(p => p.GetDirectDescendents<IPlotSeriesAnnotation>().Where(x => x.Annotation.Key == seriesKey).MaybeFirst());
        }

        /// <summary>
        /// Each step starts from the result of the previous one: the series is found from the path,
        /// the category from the series, and the data node is the category's parent. A failure at
        /// any step returns null.
        /// </summary>
        private (ISyntaxNodePath dataPointParent, SyntaxNodePath<PlotCategoryAnnotation> category, SyntaxNodePath<IPlotSeriesAnnotation> series)? Trail(ISyntaxNodePath path)
        {
            var series = path.GetClosest<IPlotSeriesAnnotation>();
            if (!series.HasValue)
            {
                return default;
            }

            var category = series.Value.GetClosest<PlotCategoryAnnotation>();
            if (!category.HasValue)
            {
                return default;
            }

            var dataPath = category.Value.Parent;
            if (!dataPath.HasValue)
            {
                return default;
            }

            return (dataPath.Value, category.Value, series.Value);
        }

        public ITraceableValue<ITextContent> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<ITextContent> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            return ResolveContent(ambientContext, chainedProperty, calculations).Pipe(TraceableValue.Default);
        }
    }

}
