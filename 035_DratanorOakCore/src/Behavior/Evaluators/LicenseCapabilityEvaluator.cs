/*
 * Reports whether application state grants one license capability. Each StateChanged value is
 * tested with HasLicenseCapability, repeats are dropped, and OnStateChanged stores the result and
 * raises CanExecuteChanged.
 */
using Dratanor.Events;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.WebApi.Models;
using System;
using System.Reactive.Linq;

namespace Dratanor.Oak.Core.Behavior.Evaluators
{
    public sealed class LicenseCapabilityEvaluator : ILicenseCapabilityEvaluator
    {
        private readonly IApplicationStateManager _licenseManager;
        private readonly IDisposable _subscription;
        private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;

        private bool _canExecute;

        public LicenseCapabilityEvaluator(IApplicationStateManager licenseManager, LicenseCapability capability)
        {
            _licenseManager = licenseManager;
            Capability = capability;

            // Nothing seeds this stream here, so _canExecute stays false until StateChanged
            // delivers its first value.
            _subscription = _licenseManager.StateChanged
                .Select(x => x.HasLicenseCapability(capability))
                .DistinctUntilChanged()
                .Subscribe(OnStateChanged);
        }

        /// <summary>
        /// The capability this instance checks, exposed to callers; the subscription uses the
        /// constructor argument directly.
        /// </summary>
        public LicenseCapability Capability { get; }

        public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _canExecuteChanged.Get();

        private void OnStateChanged(bool hasLicenseCapability)
        {
            _canExecute = hasLicenseCapability;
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
    }
}
