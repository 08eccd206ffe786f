/*
 * Immutable result that carries an auxiliary's identifier, rendered label, fill color and the pair
 * of category indexes it spans, as built from summed category values.
 */
using System;
using System.Windows.Media;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering
{
    public class LegacyStackedValueJumpAuxiliary : IPlotAuxiliary
    {
        /// <summary>
        /// Only the identifier is null-checked; the two indexes are stored exactly as given.
        /// </summary>
        public LegacyStackedValueJumpAuxiliary(SyntaxNodeIdentifier identifier, ChartLabel label, Color fill, int fromCategoryIndex, int toCategoryIndex)
        {
            Identifier = identifier ?? throw new ArgumentNullException(nameof(identifier));
            Label = label;
            Fill = fill;
            FromCategoryIndex = fromCategoryIndex;
            ToCategoryIndex = toCategoryIndex;
        }
        public Color Fill { get; }
        public int FromCategoryIndex { get; }
        public SyntaxNodeIdentifier Identifier { get; }
        public ChartLabel Label { get; }
        public int ToCategoryIndex { get; }
    }
}
