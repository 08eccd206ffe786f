/*
 * Answers geometry questions about rendered plots by passing the pipeline's most recent result to
 * two inspection services. Bounds lookups go to the render bounds inspection, and origin lookups
 * go to the plot inspection. It holds no state beyond its three dependencies, so every call sees
 * whatever result is current at that moment.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.UI.Gizmos.Common
{
    /// <summary>
    /// The render bounds and origin lookups against the pipeline's latest result.
    /// </summary>
    public sealed class RenderBoundsInspector : IRenderBoundsInspector
    {
        private readonly IProjectPipeline _pipeline;
        private readonly IRenderBoundsInspection _renderBoundsInspection;
        private readonly IPlotInspection _plotInspection;

        public RenderBoundsInspector(IProjectPipeline pipeline, IRenderBoundsInspection renderBoundsInspection, IPlotInspection plotInspection)
        {
            _pipeline = pipeline ?? throw new ArgumentNullException(nameof(pipeline));
            _renderBoundsInspection = renderBoundsInspection ?? throw new ArgumentNullException(nameof(renderBoundsInspection));
            _plotInspection = plotInspection ?? throw new ArgumentNullException(nameof(plotInspection));
        }

        /// <summary>
        /// The arguments are forwarded in the same order with the latest result appended, and a
        /// null tuple comes straight from the plot inspection.
        /// </summary>
        public (double position, ClippingLocation location)? GetOrigo(int vectorIndex, PlotDefinitionKey plotDefinitionKey, PageObjectKey pageObjectKey)
            => _plotInspection.GetOrigo(vectorIndex, plotDefinitionKey, pageObjectKey, _pipeline.LastResult!);

        public ImmutableArray<T> FindBounds<T>(IRenderBoundsDefinition<T> definition)
            where T : IRenderBoundsDefinitionResult
            => _renderBoundsInspection.FindBounds(definition, _pipeline.LastResult!);
    }
}
