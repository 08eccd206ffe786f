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
        /// The evaluators of the capabilities the window's command container reads besides these (agendas, tables, charts,
        /// Gantt charts, page object sizes and positions, exports).
        /// </summary>
        private readonly LicenseCapabilityEvaluator _agenda200CapabilityEvaluator;
        private readonly LicenseCapabilityEvaluator _agenda500CapabilityEvaluator;
        private readonly LicenseCapabilityEvaluator _chartsCapabilityEvaluator;
        private readonly LicenseCapabilityEvaluator _ganttCapabilityEvaluator;
        private readonly LicenseCapabilityEvaluator _modifyPageObjectSizePositionsCapabilityEvaluator;
        private readonly LicenseCapabilityEvaluator _translationCountsCapabilityEvaluator;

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
            _agenda200CapabilityEvaluator = new LicenseCapabilityEvaluator(applicationStateManager, LicenseCapability.Agenda200);
            _agenda500CapabilityEvaluator = new LicenseCapabilityEvaluator(applicationStateManager, LicenseCapability.Agenda500);
            _chartsCapabilityEvaluator = new LicenseCapabilityEvaluator(applicationStateManager, LicenseCapability.Charts);
            _ganttCapabilityEvaluator = new LicenseCapabilityEvaluator(applicationStateManager, LicenseCapability.Gantt);
            _modifyPageObjectSizePositionsCapabilityEvaluator = new LicenseCapabilityEvaluator(applicationStateManager, LicenseCapability.ModifyPageObjectSizePositions);
            _translationCountsCapabilityEvaluator = new LicenseCapabilityEvaluator(applicationStateManager, LicenseCapability.TranslationCounts);
        }

        /// <inheritdoc />
        public ILicenseCapabilityEvaluator Create(LicenseCapability capability)
        {
            // Only these fourteen capabilities are mapped. Adding a capability means adding a field,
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

                case LicenseCapability.Agenda200:
                    return _agenda200CapabilityEvaluator;

                case LicenseCapability.Agenda500:
                    return _agenda500CapabilityEvaluator;

                case LicenseCapability.Charts:
                    return _chartsCapabilityEvaluator;

                case LicenseCapability.Gantt:
                    return _ganttCapabilityEvaluator;

                case LicenseCapability.ModifyPageObjectSizePositions:
                    return _modifyPageObjectSizePositionsCapabilityEvaluator;

                case LicenseCapability.TranslationCounts:
                    return _translationCountsCapabilityEvaluator;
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
            _agenda200CapabilityEvaluator.Dispose();
            _agenda500CapabilityEvaluator.Dispose();
            _chartsCapabilityEvaluator.Dispose();
            _ganttCapabilityEvaluator.Dispose();
            _modifyPageObjectSizePositionsCapabilityEvaluator.Dispose();
            _translationCountsCapabilityEvaluator.Dispose();
        }
    }
}
