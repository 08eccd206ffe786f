/*
 * Wraps a project pipeline and tags each result with whether its project was pushed through this
 * wrapper, so gated handlers can tell the two origins apart. The constructor subscribes the
 * wrapper itself as a background handler. Its HandleBegin compares each result's project with the
 * last pushed one and stores the outcome in the shared _source field. Gated handlers are wrapped
 * in adapters that read that field when they run and hand a GatedProjectResult to the real
 * handler. All other members forward to the inner pipeline. Dispose runs the unsubscribers
 * recorded for gated handlers and then detaches the wrapper.
 */
using System;
using System.Collections.Immutable;
using System.Threading.Tasks;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    using Dratanor.Foundation;
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Oak.Core.Processes;

    public partial class GatedProjectPipeline : IGatedProjectPipeline, IProjectPipeline, IResultBackgroundHandler<ProjectResult, GatedProjectPipelineSource>
    {
        private readonly IProjectPipeline _projectPipeline;

        private ImmutableList<IGatedSubscriptionHandler> _gatedHandlers = ImmutableList<IGatedSubscriptionHandler>.Empty;
        /// <summary>
        /// _gatedHandlers tracks live adapters, so an unsubscriber recorded at subscription does
        /// nothing once Unsubscribe has already removed its adapter.
        /// </summary>
        private ImmutableList<Action> _gatedUnsubscribers = ImmutableList<Action>.Empty;
        private Project _pushedProject;
        private GatedProjectPipelineSource _source;

        public GatedProjectPipeline(IProjectPipeline projectPipeline)
        {
            _projectPipeline = projectPipeline;
            // Registering here is what keeps _source updated for every result the inner pipeline
            // produces.
            _projectPipeline.Subscribe(this);
        }

        public Project LastInput => _projectPipeline.LastInput;

        public ProjectResult LastResult => _projectPipeline.LastResult;

        public void Dispose()
        {
            // Only gated handlers added through Subscribe are detached here; plain ProjectResult
            // handlers and observers were forwarded directly and stay on the inner pipeline.
            foreach (var unsubscribe in _gatedUnsubscribers)
            {
                unsubscribe();
            }

            _gatedUnsubscribers = ImmutableList<Action>.Empty;
            _projectPipeline.Unsubscribe(this);
        }

        public Task<GatedProjectPipelineSource> HandleBegin(ProjectResult result)
        {
            // A result whose project equals the last project pushed here came from the binders, which
            // read it from the presentation; anything else was pushed on the session's pipeline by
            // the add-in.
            _source = result.Project.IsDataEqual(_pushedProject) ? GatedProjectPipelineSource.PowerPoint : GatedProjectPipelineSource.Grunt;
            // The pushed project is cleared once matched, so a later identical change made by the
            // add-in is not mistaken for one read from the presentation; it is kept while results
            // differ so the push can still be recognised.
            if (_source == GatedProjectPipelineSource.PowerPoint)
            {
                _pushedProject = null;
            }

            return Task.FromResult(_source);
        }

        public void HandleEnd(ProjectResult result, GatedProjectPipelineSource data)
        {
            // Do nothing
        }

        public ProjectResult Preview(Project input) => _projectPipeline.Preview(input);

        public void Push(Project input)
        {
            // Recorded before pushing, so HandleBegin can recognise the result produced for this
            // input.
            _pushedProject = input;
            _projectPipeline.Push(input);
        }

        public IDisposable Subscribe(IObserver<ProjectResult> observer) => _projectPipeline.Subscribe(observer);

        public void Subscribe<TData>(IResultBackgroundHandler<GatedProjectResult, TData> handler)
        {
            // The closure reads _source each time it is called, so the adapter sees the latest
            // classification rather than the value at subscription.
            var gatedHandler = new GatedSubscriptionHandler<TData>(handler, () => _source);
            _projectPipeline.Subscribe(gatedHandler);
            _gatedHandlers = _gatedHandlers.Add(gatedHandler);
            _gatedUnsubscribers = _gatedUnsubscribers.Add(() =>
            {
                // Skips the inner unsubscribe when an explicit Unsubscribe call has already
                // removed this adapter.
                if (_gatedHandlers.Contains(gatedHandler))
                {
                    _projectPipeline.Unsubscribe(gatedHandler);
                    _gatedHandlers = _gatedHandlers.Remove(gatedHandler);
                }
            });
        }

        public void Subscribe<TData>(IResultBackgroundHandler<ProjectResult, TData> handler)
        {
            _projectPipeline.Subscribe(handler);
        }

        public IObservable<int> SubscriberCount() => _projectPipeline.SubscriberCount();

        public IDisposable Suspend() => _projectPipeline.Suspend();

        public void Unsubscribe<TData>(IResultBackgroundHandler<GatedProjectResult, TData> handler)
        {
            // A new adapter is enough here: adapters are equal when they wrap equal handlers, so
            // the list removal finds the one stored by Subscribe.
            var gatedHandler = new GatedSubscriptionHandler<TData>(handler, () => _source);
            _projectPipeline.Unsubscribe(gatedHandler);
            _gatedHandlers = _gatedHandlers.Remove(gatedHandler);
        }

        public void Unsubscribe<TData>(IResultBackgroundHandler<ProjectResult, TData> handler)
        {
            _projectPipeline.Unsubscribe(handler);
        }

        private sealed class GatedSubscriptionHandler<TData> : IGatedSubscriptionHandler, IResultBackgroundHandler<ProjectResult, TData>
        {
            private readonly Func<GatedProjectPipelineSource> _getSource;
            private readonly IResultBackgroundHandler<GatedProjectResult, TData> _handler;

            public GatedSubscriptionHandler(
                IResultBackgroundHandler<GatedProjectResult, TData> handler,
                Func<GatedProjectPipelineSource> getSource)
            {
                _handler = handler;
                _getSource = getSource;
            }

            private GatedProjectPipelineSource GetSource(ProjectResult projectResult) => _getSource();

            /// <summary>
            /// Equality and hash depend only on the wrapped handler, not on the source delegate, so
            /// two adapters for one handler are interchangeable.
            /// </summary>
            public override bool Equals(object obj)
            {
                var other = obj as GatedSubscriptionHandler<TData>;

                return other != null
                    && _handler.Equals(other._handler);
            }

            public override int GetHashCode() => HashCode.Combine(_handler);

            public Task<TData> HandleBegin(ProjectResult result)
            {
                // The result argument is ignored; the source is whatever the owning pipeline
                // classified most recently.
                var source = GetSource(result);
                return _handler.HandleBegin(new GatedProjectResult(result, source));
            }

            public void HandleEnd(ProjectResult result, TData data)
            {
                // The source is read again at the end, so it matches the begin value only if no
                // other result was classified in between.
                var source = GetSource(result);
                _handler.HandleEnd(new GatedProjectResult(result, source), data);
            }
        }
    }
}
