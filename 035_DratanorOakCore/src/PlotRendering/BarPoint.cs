/*
 * Immutable bar-chart point that implements IValuePoint. The constructor captures the drawn
 * rectangle, the style, an optional label, the category and series indices and keys, a nullable
 * value and a syntax node path. Each of these is exposed through a get-only property.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.PlotRendering
{
    public sealed class BarPoint : IValuePoint
    {
        public BarPoint(
            Rectangle bounds,
            BarPlotElementStyle style,
            ChartLabel? label,
            int categoryIndex,
            int seriesIndex,
            StructureDimensionKey categoryKey,
            SeriesKey seriesKey,
            double? value,
            ISyntaxNodePath nodeKey)
        {
            Bounds = bounds;
            CategoryKey = categoryKey;
            CategoryIndex = categoryIndex;
            SeriesKey = seriesKey;
            SeriesIndex = seriesIndex;
            Label = label;
            NodeKey = nodeKey;
            // Style is the only constructor argument checked for null; a null label or value is
            // accepted.
            Style = style ?? throw new ArgumentNullException(nameof(style));
            Value = value;
        }

        public Rectangle Bounds { get; }
        public StructureDimensionKey CategoryKey { get; }
        public int CategoryIndex { get; }
        public SeriesKey SeriesKey { get; }
        /// <summary>
        /// SeriesIndex is the key CategoryData sorts on, so two points with the same series index
        /// cannot go into one category there.
        /// </summary>
        public int SeriesIndex { get; }
        public ChartLabel? Label { get; }
        public ISyntaxNodePath NodeKey { get; }
        public BarPlotElementStyle Style { get; }
        public double? Value { get; }
    }
}
