/*
 * Handles SetLabelNumberFormatValueCommand by building one
 * SetLabelNumberFormatValueAdjustValueAxisProcess from the command's plot definition key, targets
 * and number format value plus the injected IResultInspection, then running it through the command
 * context.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.WebApi.Models;
using Oa = Dratanor.Analytics;

namespace Dratanor.Oak.Core.Commands;

[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetLabelNumberFormatValueCommand, ICommandContext>))]
[Oa::TrackMetric("75a5f9d7-7f93-4563-ad60-331bdfee455c")]
[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.Edit)]
public sealed class SetLabelNumberFormatValueCommandHandler : ICommandHandler<SetLabelNumberFormatValueCommand, ICommandContext>
{
    /// <summary>
    /// Given to each process this handler builds, once per Execute call.
    /// </summary>
    private readonly IResultInspection _resultInspection;

    public SetLabelNumberFormatValueCommandHandler(IResultInspection resultInspection) =>
        _resultInspection = resultInspection;

    /// <summary>
    /// Unlike the placement and rotation handlers, the process runs directly rather than inside a
    /// ChangePlotDefinitionProcess.
    /// </summary>
    public void Execute(SetLabelNumberFormatValueCommand command, ICommandContext ctx) =>
        ctx.Run(new SetLabelNumberFormatValueAdjustValueAxisProcess(command.PlotDefinitionKey, _resultInspection, command.Targets, command.NumberFormatValue));
}
