using Dratanor.Oak.Core.Behavior.Evaluators;
using Dratanor.WebApi.Models;
using System;

namespace Dratanor.Oak.Core.Behavior
{
    /// <summary>
    /// A factory to acquire evaluators that evaluate whether the current license has a certain capability.
    /// </summary>
    public sealed class LicenseCapabilityEvaluatorFactory : ILicenseCapabilityEvaluatorFactory
    {
        /// <summary>
        /// The evaluator for checking whether the current license allows the addition of new nodes to a document.
        /// </summary>
        private readonly LicenseCapabilityEvaluator _allowCreateEvaluator;

        /// <summary>
        /// The evaluator for checking whether the current license allows modifying existing nodes in a document.
        /// </summary>
        private readonly LicenseCapabilityEvaluator _allowEditEvaluator;

        /// <summary>
        /// The evaluator for checking whether the current license allows the rearrangement of nodes in a document.
        /// </summary>
        private readonly LicenseCapabilityEvaluator _allowRestructureEvaluator;

        /// <summary>
        /// The evaluator for checking whether the current license allows duplicating an existing node in a document.
        /// </summary>
        private readonly LicenseCapabilityEvaluator _duplicationLicenseCapabilityEvaluator;

        /// <summary>
        /// The evaluator for checking whether the current license allows data editing in graph objects.
        /// </summary>
        private readonly LicenseCapabilityEvaluator _editDataCapabilityEvaluator;

        /// <summary>
        /// The evaluator for checking whether the current license allows the grunt tools.
        /// </summary>
        private readonly LicenseCapabilityEvaluator _gruntToolsCapabilityEvaluator;

        /// <summary>
        /// The evaluator for checking whether the current license allows the export of existing nodes in a document.
        /// </summary>
        private readonly LicenseCapabilityEvaluator _hasExportLicenseCapabilityEvaluator;

        /// <summary>
        /// The evaluator for checking whether the current license allows the removal of nodes in a document.
        /// </summary>
        private readonly LicenseCapabilityEvaluator _manipulationLicenseCapabilityEvaluator;

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseCapabilityEvaluatorFactory"/> class.
        /// </summary>
        /// <param name="applicationStateManager">The application state manager.</param>
        public LicenseCapabilityEvaluatorFactory(IApplicationStateManager applicationStateManager)
        {
            // Each evaluator is built once here, so Create returns the same shared instance on
            // every call for a capability. Evaluators handed out are disposed together with this
            // factory in Dispose, so they must not be used after the factory is disposed.
            _allowCreateEvaluator = new LicenseCapabilityEvaluator(applicationStateManager, LicenseCapability.Create);
            _allowRestructureEvaluator = new LicenseCapabilityEvaluator(applicationStateManager, LicenseCapability.Restructure);
            _allowEditEvaluator = new LicenseCapabilityEvaluator(applicationStateManager, LicenseCapability.Edit);
            _gruntToolsCapabilityEvaluator = new LicenseCapabilityEvaluator(applicationStateManager, LicenseCapability.PowerTools);
            _editDataCapabilityEvaluator = new LicenseCapabilityEvaluator(applicationStateManager, LicenseCapability.EditData);
            _hasExportLicenseCapabilityEvaluator = new LicenseCapabilityEvaluator(applicationStateManager, LicenseCapability.Export);
            _manipulationLicenseCapabilityEvaluator = new LicenseCapabilityEvaluator(applicationStateManager, LicenseCapability.Manipulation);
            _duplicationLicenseCapabilityEvaluator = new LicenseCapabilityEvaluator(applicationStateManager, LicenseCapability.Duplication);
        }

        /// <inheritdoc />
        public ILicenseCapabilityEvaluator Create(LicenseCapability capability)
        {
            // Only these eight capabilities are mapped. Adding a capability means adding a field,
            // a constructor line, a case here and a Dispose call. Otherwise Create throws for it
            // and its evaluator is never disposed.
            switch (capability)
            {
                case LicenseCapability.Create:
                    return _allowCreateEvaluator;

                case LicenseCapability.Restructure:
                    return _allowRestructureEvaluator;

                case LicenseCapability.Edit:
                    return _allowEditEvaluator;

                case LicenseCapability.PowerTools:
                    return _gruntToolsCapabilityEvaluator;

                case LicenseCapability.EditData:
                    return _editDataCapabilityEvaluator;

                case LicenseCapability.Export:
                    return _hasExportLicenseCapabilityEvaluator;

                case LicenseCapability.Manipulation:
                    return _manipulationLicenseCapabilityEvaluator;

                case LicenseCapability.Duplication:
                    return _duplicationLicenseCapabilityEvaluator;
            }

            // Any capability value without a case lands here, including values not defined in the
            // enum.
            throw new NotSupportedException($"No evaluator supported for {capability}");
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // Disposes every instance Create can return. Callers share these evaluators and do not
            // own them.
            _allowCreateEvaluator.Dispose();
            _allowRestructureEvaluator.Dispose();
            _allowEditEvaluator.Dispose();
            _gruntToolsCapabilityEvaluator.Dispose();
            _editDataCapabilityEvaluator.Dispose();
            _hasExportLicenseCapabilityEvaluator.Dispose();
            _manipulationLicenseCapabilityEvaluator.Dispose();
            _duplicationLicenseCapabilityEvaluator.Dispose();
        }
    }
}
