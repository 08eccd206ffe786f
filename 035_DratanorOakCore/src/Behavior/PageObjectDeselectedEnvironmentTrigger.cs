/*
 * Raises Triggered, with the flag false, each time a selection pipeline result no longer contains
 * a selection result for the watched page object. Results are checked only as the pipeline emits
 * them. Because repeated results are not filtered, each such result raises the event again.
 */
using System;
using System.Reactive.Linq;
using Dratanor.Events;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.EventArguments;
using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Oak.Core.Behavior
{
    public sealed class PageObjectDeselectedEnvironmentTrigger : IEnvironmentTrigger, IDisposable
    {
        private EventSource<IEnvironmentTrigger, EnvironmentEventArgs> _triggered;

        private readonly IDisposable _subscription;

        public PageObjectDeselectedEnvironmentTrigger(PageObjectKey pageObjectKey, ISelectionPipeline selectionPipeline)
        {
                _subscription = selectionPipeline
                    .Select(x => x.FindPageObjectResult<IPageObjectSelectionResult>(pageObjectKey))
                    .Subscribe(PageObjectSelectionStateOnChanged);
        }

        public IEvent<IEnvironmentTrigger, EnvironmentEventArgs> Triggered => _triggered.Get();

        private void PageObjectSelectionStateOnChanged(IPageObjectSelectionResult selectionResult)
        {
            // A null lookup means the page object is absent from this selection result. A found
            // result does nothing.
            if (selectionResult == null)
            {
                _triggered.Raise(this, new EnvironmentEventArgs(false));
            }
        }

        public void Dispose()
        {
            _subscription.Dispose();
        }
    }
}
