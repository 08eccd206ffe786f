/*
 * Watches one page object through an IResultInspector and raises Triggered, with the flag true,
 * for each null result it observes. The key can be given at creation or later through Set. The
 * Create overload without a key builds a trigger that stays silent until Set is called. A
 * SerialDisposable holds the one active subscription, so a later Set disposes the watch on the
 * previous key and starts watching the new one.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Dratanor.Events;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.EventArguments;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Behavior
{
    public sealed class PageObjectRemovedEnvironmentTrigger : IEnvironmentTrigger, IDisposable
    {
        private EventSource<IEnvironmentTrigger, EnvironmentEventArgs> _triggered;

        /// <summary>
        /// Disposing it also disposes any subscription assigned afterwards, so calling Set after
        /// Dispose leaves nothing running.
        /// </summary>
        private readonly SerialDisposable _subscription = new SerialDisposable();

        private readonly IResultInspector _resultInspector;

        public static PageObjectRemovedEnvironmentTrigger Create(IResultInspector resultInspector)
        {
            return new PageObjectRemovedEnvironmentTrigger(resultInspector);
        }

        public static PageObjectRemovedEnvironmentTrigger Create(IResultInspector resultInspector, PageObjectKey pageObjectKey)
        {
            var result = new PageObjectRemovedEnvironmentTrigger(resultInspector);
            result.Set(pageObjectKey);
            return result;
        }

        private PageObjectRemovedEnvironmentTrigger(IResultInspector resultInspector)
        {
            _resultInspector = resultInspector;
        }

        /// <summary>
        /// Watches the page object in the given pipeline's results from the start.
        /// </summary>
        public PageObjectRemovedEnvironmentTrigger(IProjectPipeline pipeline, PageObjectKey pageObjectKey)
            : this(new ResultInspector(pipeline, new ResultInspection()))
        {
            Set(pageObjectKey);
        }

        public IEvent<IEnvironmentTrigger, EnvironmentEventArgs> Triggered => _triggered.Get();

        private void Trigger()
        {
            _triggered.Raise(this, new EnvironmentEventArgs(true));
        }

        public void Dispose()
        {
            _subscription.Dispose();
        }

        public void Set(PageObjectKey pageObjectKey)
        {
            // Assigning here replaces the earlier subscription and disposes it.
            _subscription.Disposable = _resultInspector.ObservePageObjectResult<IPageObjectResult>(pageObjectKey)
                .Where(x => x == null)
                .Subscribe(_ =>
                {
                    Trigger();
                });
        }
    }
}
