/*
 * Carries what a vertical plot vector needs while rendering: the plot, the table bounds, matrix
 * info, arrange data, a text measurer and the shared artifact accumulator. Every reference
 * argument is null-checked at construction, and the bounds are stored as given.
 */
using System;
using Dratanor.Elements;
using Dratanor.Elements.Text;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.PlotRendering
{
    public sealed class PlotVerticalRenderingPackage
    {
        public PlotVerticalRenderingPackage(PlotVertical plot, Rectangle tableBounds, IMatrixInfoProvider info, PlotControlArrangeData arrangeData, ITextMeasurer textMeasurer, RenderArtifactAccumulator accumulator)
        {
            Plot = plot ?? throw new ArgumentNullException(nameof(plot));
            Info = info ?? throw new ArgumentNullException(nameof(info));
            ArrangeData = arrangeData ?? throw new ArgumentNullException(nameof(arrangeData));
            TextMeasurer = textMeasurer ?? throw new ArgumentNullException(nameof(textMeasurer));
            Accumulator = accumulator ?? throw new ArgumentNullException(nameof(accumulator));
            TableBounds = tableBounds;
        }

        /// <summary>
        /// One instance is shared by every vector in a render pass, and whatever is added here is
        /// emitted after all the vectors' own artifacts.
        /// </summary>
        public RenderArtifactAccumulator Accumulator { get; }

        public PlotControlArrangeData ArrangeData { get; }

        public IMatrixInfoProvider Info { get; }

        public PlotVertical Plot { get; }

        public Rectangle TableBounds { get; }

        public ITextMeasurer TextMeasurer { get; }
    }
}
