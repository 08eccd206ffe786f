/*
 * Raises Triggered, with the flag false, on every selection pipeline result, whatever that result
 * contains. The subscription lasts until Dispose.
 */
using System;
using Dratanor.Events;
using Dratanor.Oak.Core.EventArguments;
using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Oak.Core.Behavior
{
    public sealed class SelectionChangedEnvironmentTrigger : IEnvironmentTrigger, IDisposable
    {
        private readonly IDisposable _subscription;

        /// <summary>
        /// Despite its name, this source backs Triggered.
        /// </summary>
        private EventSource<IEnvironmentTrigger, EnvironmentEventArgs> _closed;

        public SelectionChangedEnvironmentTrigger(ISelectionPipeline selectionPipeline)
        {
            _subscription = selectionPipeline.Subscribe(_ =>
            {
                OnSelectionChanged();
            });
        }

        public IEvent<IEnvironmentTrigger, EnvironmentEventArgs> Triggered => _closed.Get();

        public void Dispose()
        {
            _subscription.Dispose();
        }

        /// <summary>
        /// Public, so callers can also raise the event directly without a new selection result.
        /// </summary>
        public void OnSelectionChanged()
        {
            _closed.Raise(this, new EnvironmentEventArgs(false));
        }
    }
}
