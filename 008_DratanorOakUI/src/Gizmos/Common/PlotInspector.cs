/*
 * Answers plot questions for a page object by handing the pipeline's most recent result to the
 * plot inspection service. The one-off lookups read LastResult at call time, while ObservePlotInfo
 * recomputes the plot info for each result the pipeline publishes.
 */
using System;
using System.Collections.Immutable;
using System.Reactive.Linq;
using System.Windows;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.UI.Gizmos.Common
{
    /// <summary>
    /// The plot inspection's lookups against the pipeline's latest result, and the plot
    /// information over each later result.
    /// </summary>
    public sealed class PlotInspector : IPlotInspector
    {
        private readonly IProjectPipeline _pipeline;
        private readonly IPlotInspection _inspection;

        public PlotInspector(IProjectPipeline pipeline, IPlotInspection inspection)
        {
            _pipeline = pipeline ?? throw new ArgumentNullException(nameof(pipeline));
            _inspection = inspection ?? throw new ArgumentNullException(nameof(inspection));
        }

        /// <summary>
        /// The null-forgiving operator only silences the nullability warning; these lookups expect
        /// the pipeline to have produced a result before they are called.
        /// </summary>
        public ImmutableArray<InteractionPoint> FindInteractionPoints(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey, ISyntaxNodePath nodePath, Rect bounds)
            => _inspection.FindInteractionPoints(_pipeline.LastResult!, pageObjectKey, plotDefinitionKey, nodePath, bounds);

        public IPlotInspection.PlotInfo FindPlotInfo(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey)
            => _inspection.GetPlotInfo(_pipeline.LastResult!, pageObjectKey, plotDefinitionKey);

        /// <summary>
        /// Nothing is computed until someone subscribes; after that, each pipeline result is mapped
        /// to fresh plot info for the keys captured here.
        /// </summary>
        public IObservable<IPlotInspection.PlotInfo> ObservePlotInfo(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey)
            => _pipeline.Select(result => _inspection.GetPlotInfo(result, pageObjectKey, plotDefinitionKey));
    }
}
