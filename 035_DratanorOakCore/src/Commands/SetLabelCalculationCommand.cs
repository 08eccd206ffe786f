/*
 * Sets how labels are calculated for a customization target in a plot definition. The command's
 * constructor throws ArgumentNullException if the label calculation or the target is null. The
 * handler wraps a SetLabelCalculationProcess in a ChangePlotDefinitionProcess for the given key
 * and runs it on the command context.
 */
using System;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands
{
    public sealed class SetLabelCalculationCommand
    {
        public SetLabelCalculationCommand(ILabelCalculation labelCalculation, IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey)
        {
            LabelCalculation = labelCalculation ?? throw new ArgumentNullException(nameof(labelCalculation));
            Target = target ?? throw new ArgumentNullException(nameof(target));
            // PlotDefinitionKey is stored without a check, unlike the two reference arguments
            // above it.
            PlotDefinitionKey = plotDefinitionKey;
        }

        public ILabelCalculation LabelCalculation { get; }
        public PlotDefinitionKey PlotDefinitionKey { get; }
        public IStaticCustomizationTarget Target { get; }
    }

    [VisualizeProgress]
    [TrackMetric("{F4E10FF5-7710-4316-B25B-31D74C4CF348}")]
    [RequiredLicenseCapability(LicenseCapability.Edit)]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetLabelCalculationCommand, ICommandContext>))]
    public sealed class SetLabelCalculationCommandHandler : ICommandHandler<SetLabelCalculationCommand, ICommandContext>
    {
        public void Execute(SetLabelCalculationCommand command, ICommandContext commandContext)
        {
            // Unlike the Gantt handlers, this change is scoped by ChangePlotDefinitionProcess and
            // PlotDefinitionKey rather than by a page object key.
            commandContext.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new SetLabelCalculationProcess(command.LabelCalculation, command.Target)));
        }
    }
}
