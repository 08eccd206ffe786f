/*
 * Raises Triggered only when Trigger is called, and always carries the flag fixed at construction.
 */
using System;
using Dratanor.Events;
using Dratanor.Oak.Core.EventArguments;

namespace Dratanor.Oak.Core.Behavior
{
    public sealed class TriggerableEnvironmentTrigger : IEnvironmentTrigger, IDisposable
    {
        private readonly bool _forceClose;

        private EventSource<IEnvironmentTrigger, EnvironmentEventArgs> _source;

        public TriggerableEnvironmentTrigger(bool forceClose)
        {
            _forceClose = forceClose;
        }

        public IEvent<IEnvironmentTrigger, EnvironmentEventArgs> Triggered => _source.Get();

        /// <summary>
        /// Nothing to release, because no subscription is held.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Can be called repeatedly; each call raises the event once.
        /// </summary>
        public void Trigger()
        {
            _source.Raise(this, new EnvironmentEventArgs(_forceClose));
        }
    }
}
