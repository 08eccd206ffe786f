using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Oak.Core.EventArguments;
using System;

namespace Dratanor.Oak.Core.Behavior
{
    /// <summary>
    /// A type of environment trigger that is a composition of several triggers.
    /// </summary>
    /// <remarks> As soon as any of the contained triggers triggers, this trigger will also trigger. </remarks>
    public class CompositeEnvironmentTrigger : IEnvironmentTrigger
    {
        /// <summary>
        /// The triggers that this trigger is listening to.
        /// </summary>
        private readonly IEnvironmentTrigger[] _triggers;

        /// <summary>
        /// The listener for watching the contained triggers.
        /// </summary>
        private EventListener _listener;

        /// <summary>
        /// The internal source for raising <see cref="Triggered"/>.
        /// </summary>
        private EventSource<IEnvironmentTrigger, EnvironmentEventArgs> _triggered;

        /// <summary>
        /// <see cref="InterlockedBoolean"/> whether this instance has been disposed
        /// </summary>
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeEnvironmentTrigger"/> class.
        /// </summary>
        /// <param name="triggers">The environment triggers that this trigger is based on.</param>
        public CompositeEnvironmentTrigger(params IEnvironmentTrigger[] triggers)
        {
            // With params and no arguments, the array is empty and this trigger never fires. Every
            // entry is dereferenced in the loop below, so each entry must be non-null.
            _triggers = triggers ?? throw new ArgumentNullException(nameof(triggers));
            foreach (var trigger in _triggers)
            {
                _listener.SubscribeWeak(trigger.Triggered, TriggerOnTriggered);
            }
        }

        /// <inheritdoc />
        public IEvent<IEnvironmentTrigger, EnvironmentEventArgs> Triggered => _triggered.Get();

        /// <summary>
        /// An event handler for handling triggered event from the <see cref="_triggers"/>.
        /// </summary>
        /// <param name="sender">The environment trigger that has triggered the event.</param>
        /// <param name="args">The event arguments from the trigger that has triggered the event.</param>
        private void TriggerOnTriggered(IEnvironmentTrigger sender, EnvironmentEventArgs args)
        {
            // The sender is replaced by this composite, but the inner trigger's event args are
            // forwarded unchanged.
            _triggered.Raise(this, args);
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // Once the flag is set, later calls return here without disposing the inner triggers a
            // second time.
            if (_isDisposed.CompareExchangeTo(true))
            {
                return;
            }
            
            // The composite owns its inner triggers, so disposing it disposes all of them.
            foreach (var _trigger in _triggers)
            {
                _trigger?.Dispose();
            }
        }
    }
}
