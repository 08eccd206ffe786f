using Dratanor.Oak.Core.Behavior.Evaluators;
using Dratanor.WebApi.Models;
using System;
using Dratanor.Oak.Core.Evaluators;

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
            _allowCreateEvaluator = new LicenseCapabilityEvaluator(applicationStateManager, LicenseCapability.AllowCreate);
            _allowRestructureEvaluator = new LicenseCapabilityEvaluator(applicationStateManager, LicenseCapability.AllowRestructure);
            _allowEditEvaluator = new LicenseCapabilityEvaluator(applicationStateManager, LicenseCapability.AllowEdit);
            _gruntToolsCapabilityEvaluator = new LicenseCapabilityEvaluator(applicationStateManager, LicenseCapability.UseGruntTools);
            _editDataCapabilityEvaluator = new LicenseCapabilityEvaluator(applicationStateManager, LicenseCapability.EditData);
            _hasExportLicenseCapabilityEvaluator = new LicenseCapabilityEvaluator(applicationStateManager, LicenseCapability.AllowExport);
            _manipulationLicenseCapabilityEvaluator = new LicenseCapabilityEvaluator(applicationStateManager, LicenseCapability.AllowRemove);
            _duplicationLicenseCapabilityEvaluator = new LicenseCapabilityEvaluator(applicationStateManager, LicenseCapability.AllowDuplicate);
        }

        /// <inheritdoc />
        public ILicenseCapabilityEvaluator Create(LicenseCapability capability)
        {
            // Only these eight capabilities are mapped. Adding a capability means adding a field,
            // a constructor line, a case here and a Dispose call. Otherwise Create throws for it
            // and its evaluator is never disposed.
            switch (capability)
            {
                case LicenseCapability.AllowCreate:
                    return _allowCreateEvaluator;

                case LicenseCapability.AllowRestructure:
                    return _allowRestructureEvaluator;

                case LicenseCapability.AllowEdit:
                    return _allowEditEvaluator;

                case LicenseCapability.UseGruntTools:
                    return _gruntToolsCapabilityEvaluator;

                case LicenseCapability.EditData:
                    return _editDataCapabilityEvaluator;

                case LicenseCapability.AllowExport:
                    return _hasExportLicenseCapabilityEvaluator;

                case LicenseCapability.AllowRemove:
                    return _manipulationLicenseCapabilityEvaluator;

                case LicenseCapability.AllowDuplicate:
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
