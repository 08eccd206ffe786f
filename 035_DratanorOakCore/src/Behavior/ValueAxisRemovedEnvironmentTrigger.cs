/*
 * Raises Triggered, with the flag true, each time the observer reports a null result for the given
 * value axis key. Non-null results are ignored. The subscription made in the constructor lasts
 * until Dispose.
 */
using System;
using System.Reactive.Linq;
using Dratanor.Events;
using Dratanor.Oak.Core.EventArguments;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Observers;

namespace Dratanor.Oak.Core.Behavior
{
    public sealed class ValueAxisRemovedEnvironmentTrigger : IEnvironmentTrigger, IDisposable
    {
        private readonly IDisposable _subscription;

        private EventSource<IEnvironmentTrigger, EnvironmentEventArgs> _triggered;

        public ValueAxisRemovedEnvironmentTrigger(IValueAxisObserver valueAxisObserver, ValueAxisKey valueAxisKey)
        {
            _subscription = valueAxisObserver.ValueAxisResults(valueAxisKey)
                .Where(x => x == null)
                .Subscribe(_ =>
                {
                    _triggered.Raise(this, new EnvironmentEventArgs(true));
                });
        }

        public IEvent<IEnvironmentTrigger, EnvironmentEventArgs> Triggered => _triggered.Get();

        public void Dispose()
        {
            _subscription.Dispose();
        }
    }
}
