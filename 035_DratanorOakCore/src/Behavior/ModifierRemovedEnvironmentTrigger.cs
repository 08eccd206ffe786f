/*
 * Raises Triggered, with the flag set to true, whenever the observed result for one modifier on
 * one page object arrives as null. The subscription is made in the constructor and lasts until
 * Dispose. Non-null results are ignored, and each null result raises the event again.
 */
using System;
using System.Reactive.Linq;
using Dratanor.Events;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.EventArguments;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Observers;

namespace Dratanor.Oak.Core.Behavior
{
    public sealed class ModifierRemovedEnvironmentTrigger : IEnvironmentTrigger, IDisposable
    {
        private readonly IDisposable _subscription;

        private EventSource<IEnvironmentTrigger, EnvironmentEventArgs> _triggered;

        public ModifierRemovedEnvironmentTrigger(IModifierObserver modifierObserver, PageObjectKey pageObjectKey, ModifierKey modifierKey)
        {
            // The key pair picks a single modifier result stream, so results for other modifiers
            // never reach this trigger.
            _subscription = modifierObserver.GetModifierResult(pageObjectKey, modifierKey)
                .Where(r => r == null)
                .Subscribe(_ =>
                {
                    Trigger();
                });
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
    }
}
