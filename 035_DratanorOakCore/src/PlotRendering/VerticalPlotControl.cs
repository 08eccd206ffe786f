/*
 * Arranges and renders a vertical plot. The constructor wraps each plot vector in its own vector
 * control once. Arrange passes those controls with the value and category axis definitions to the
 * shared arranging routine. Render needs that arrange data and builds one rendering package shared
 * by every vector control. It returns their artifacts followed by those gathered in a common
 * accumulator.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Elements;
using Dratanor.Elements.Text;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.PlotRendering
{
    public sealed class VerticalPlotControl
    {
        private readonly PlotVertical _plot;
        private readonly ITextMeasurer _textMeasurer;
        private readonly ImmutableArray<VerticalPlotVectorControl> _vectors;

        public VerticalPlotControl(PlotVertical plot, ITextMeasurer textMeasurer)
        {
            _plot = plot ?? throw new ArgumentNullException(nameof(plot));
            _textMeasurer = textMeasurer ?? throw new ArgumentNullException(nameof(textMeasurer));

            _vectors = _plot.Vectors
                .Select(x =>
                {
                    return VerticalPlotVectorControl.Create(x);
                }).ToImmutableArray();
        }

        public PlotVertical Plot => _plot;

        public PlotDefinitionProducer Producer => _plot.Producer;

        public PlotControlArrangeData Arrange(IMatrixInfoProvider info)
        {
            return PlotControlResources.Arrange(
                _vectors,
                _plot.ValueAxisDefinition,
                _plot.CategoryAxisDefinition,
                info);
        }

        public IEnumerable<IRenderArtifact> Render(Rectangle tableBounds, IMatrixInfoProvider info, PlotControlArrangeData arrangeData)
        {
            if (info == null) throw new ArgumentNullException(nameof(info));
            if (arrangeData == null) throw new ArgumentNullException(nameof(arrangeData));

            var accumulator = new RenderArtifactAccumulator();

            var plotPackage = new PlotVerticalRenderingPackage(_plot, tableBounds, info, arrangeData, _textMeasurer, accumulator);

            // Zip pairs vector controls and arrange entries by position and stops at the shorter
            // sequence, so arrangeData must come from Arrange on this control to keep them
            // aligned.
            var vecs = _vectors.Zip(arrangeData.Vectors, (vector, vectorArrangeData) =>
            {
                return vector.Render(plotPackage, vectorArrangeData);
            })
                .SelectMany(x => x);

            // Concat is deferred, so the accumulator is read only after all vector output is
            // enumerated, and it therefore holds what the vectors added to it during rendering.
            return Enumerable.Concat(vecs, accumulator);
        }
    }
}
