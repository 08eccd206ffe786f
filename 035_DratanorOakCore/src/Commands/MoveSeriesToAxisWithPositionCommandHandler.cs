/*
 * Moves one chart series onto the value axis at a requested position, adding a secondary value
 * axis when no axis sits there yet. The handler asks the result inspector for the plot result of
 * the command's page object and searches only that result's first plot definition for an axis at
 * the requested position. It either reuses that axis key or generates a fresh key and runs a
 * process that adds a secondary axis under it. It then assigns the series to the key and
 * repositions the series labels, in that order. A missing result or definition ends the command
 * with no changes.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Duplication;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using System.Collections.Immutable;
using Dratanor.Analytics;
using Dratanor.WebApi.Models;


namespace Dratanor.Oak.Core.Commands
{
    #region New system
    [VisualizeProgress]
    [TrackMetric("{E4A8A469-58ED-4994-BF03-337700F9A97C}")]
    [RequiredLicenseCapability(LicenseCapability.Manipulation)]
    [AutoRegister(LifestyleType.Scoped)]
    public sealed class MoveSeriesToAxisWithPositionCommandHandler(IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator, ICustomizationDuplication customizationDuplication, IResultInspector resultInspector)
        : ICommandHandler<MoveSeriesToAxisWithPositionCommand, ICommandContext>
    {

        private readonly ICustomizationDuplication _customizationDuplication = customizationDuplication;
        private readonly IResultInspector _resultInspector = resultInspector;
        private readonly IUniqueKeyGenerator<ValueAxisKey> _valueAxisKeyGenerator = valueAxisKeyGenerator;

        /// <summary>
        /// Returns silently, without running any process, when the page object has no plot result
        /// or the result has no plot definitions.
        /// </summary>
        public void Execute(MoveSeriesToAxisWithPositionCommand command, ICommandContext commandContext)
        {
            IPlotPageObjectResult? result = _resultInspector.FindPageObjectResult<IPlotPageObjectResult>(
                command.PageObjectKey);

            if (result == null)
                return;

            PlotDefinitionResult? definitionResult = result.PlotDefinitions.FirstOrDefault();

            if (definitionResult == null)
                return;

            // The search covers only the first definition, but every process below targets
            // command.PlotDefinitionKey. If several axes share the position, the first match wins.
            ValueAxisSettings? valueAxisSettings = definitionResult.PlotDefinition.ValueAxisSettings.FirstOrDefault(
                (x) => x.Position == command.Position);

            ValueAxisKey? key;

            if (valueAxisSettings != null)
            {
                key = valueAxisSettings.Key;
            }
            else
            {
                // The key is generated here, not by the add process, so this same key value is
                // used both to create the axis and, below, to point the series at it.
                key = _valueAxisKeyGenerator.GetNext();

                commandContext.Run(CompositeProjectProcess.Create(
                    new ChangePlotDefinitionProcess(
                        command.PlotDefinitionKey,
                        new AddSecondaryValueAxisProcess(key.Value, _customizationDuplication)
                    )));
            }

            // Runs after any axis creation, so the key already names an existing axis when the
            // series is reassigned.
            commandContext.Run(new ChangeChartSeriesProcess(
                command.PlotDefinitionKey,
                new SetSeriesValueAxisKeyProcess(ImmutableArray.Create(command.SeriesKey), key.Value)
            ));
            // Label repositioning comes last so it sees the series on its new axis.
            commandContext.Run(new RepositionSeriesLabelProcess(
                command.PlotDefinitionKey
            ));
        }
    }
    #endregion New system
}
