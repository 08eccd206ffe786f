/*
 * Turns the license state stream into a command availability flag. Each StateChanged value is
 * reduced to HasValidLicense, repeated values are dropped, and each remaining value is stored and
 * announced through CanExecuteChanged. CanExecute only reads the stored flag, so it returns false
 * until the first state arrives. Dispose ends the subscription.
 */
using System;
using System.Reactive.Linq;
using Dratanor.Events;
using Dratanor.Oak.Core.StateMachine.Models;

namespace Dratanor.Oak.Core.Behavior.Evaluators
{
    public sealed class ActiveLicenseEvaluator : ICommandEvaluator, IDisposable
    {
        private readonly IApplicationStateManager _licenseManager;

        private readonly IDisposable _subscription;

        public ActiveLicenseEvaluator(IApplicationStateManager licenseManager)
        {
            _licenseManager = licenseManager;

            _subscription = _licenseManager.StateChanged
                .Select(x => x.HasValidLicense())
                .DistinctUntilChanged()
                .Subscribe(OnStateChanged);
        }

        public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _canExecuteChanged.Get();

        private void OnStateChanged(bool hasValidLicense)
        {
            // The flag is stored before raising so that handlers calling CanExecute see the new
            // value.
            _canExecute = hasValidLicense;
            _canExecuteChanged.Raise(this, EventArgs.Empty);
        }

        public bool CanExecute()
        {
            return _canExecute;
        }

        public void Dispose()
        {
            _subscription.Dispose();
        }

        private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;
        private bool _canExecute;
    }
}
