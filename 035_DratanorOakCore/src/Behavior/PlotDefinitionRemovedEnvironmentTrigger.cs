/*
 * Raises Triggered, with the flag true, for each project pipeline result after which the inspector
 * can no longer find the given plot definition. The emitted ProjectResult itself is ignored; it
 * only prompts a fresh FindPlotDefinition lookup by key.
 */
using System;
using System.Reactive.Linq;
using Dratanor.Events;
using Dratanor.Oak.Core.EventArguments;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Behavior
{
    public sealed class PlotDefinitionRemovedEnvironmentTrigger : IEnvironmentTrigger, IDisposable
    {
        private readonly IDisposable _subscription;

        private EventSource<IEnvironmentTrigger, EnvironmentEventArgs> _triggered;

        public PlotDefinitionRemovedEnvironmentTrigger(IPipelineTarget<ProjectResult> pipelineTarget, IResultInspector resultInspector, PlotDefinitionKey plotDefinitionKey)
        {
            _subscription = pipelineTarget
                .Select(x => resultInspector.FindPlotDefinition(plotDefinitionKey))
                .Where(x => x == null)
                .Subscribe(_ =>
                {
                    OnPlotDefintionRemoved();
                });
        }

        public PlotDefinitionRemovedEnvironmentTrigger(IProjectPipeline pipeline, PlotDefinitionKey plotDefinitionKey)
            : this(pipeline, new ResultInspector(pipeline, new ResultInspection()), plotDefinitionKey)
        {
        }

        public IEvent<IEnvironmentTrigger, EnvironmentEventArgs> Triggered => _triggered.Get();

        private void OnPlotDefintionRemoved()
        {
            _triggered.Raise(this, new EnvironmentEventArgs(true));
        }

        public void Dispose()
        {
            _subscription.Dispose();
        }
    }
}
