/*
 * Command evaluator for the PowerTools license capability. It builds and owns a
 * LicenseCapabilityEvaluator for that capability and forwards CanExecute and CanExecuteChanged to
 * it.
 */
using Dratanor.Events;
using Dratanor.WebApi.Models;
using System;

namespace Dratanor.Oak.Core.Behavior.Evaluators
{
    public sealed class ToolsLicenseEvaluator : IToolsLicenseEvaluator, ICommandEvaluator, IDisposable
    {
        private readonly LicenseCapabilityEvaluator _inner;

        public ToolsLicenseEvaluator(IApplicationStateManager licenseManager)
        {
            _inner = new LicenseCapabilityEvaluator(licenseManager, LicenseCapability.PowerTools);
        }

        public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _inner.CanExecuteChanged;

        public bool CanExecute()
        {
            return _inner.CanExecute();
        }

        /// <summary>
        /// Disposing ends the inner evaluator's subscription to state changes.
        /// </summary>
        public void Dispose()
        {
            _inner.Dispose();
        }
    }
}
