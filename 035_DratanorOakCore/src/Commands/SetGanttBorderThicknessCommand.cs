/*
 * Carries a new border thickness for one Gantt object and applies it through the command context.
 * The handler wraps a thickness process, given the customization target and the thickness, in a
 * page-object change process that finds the GanttObject by PageObjectKey.
 */
using Dratanor.Analytics;
using Dratanor.WebApi.Models;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Keys;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using ProjectProcesses = Dratanor.Oak.Core.Processes.ProjectProcesses;


namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Thickness is passed on unchanged; no range check happens here, so a zero or negative value
/// reaches the process as given.
/// </summary>
public sealed record SetGanttBorderThicknessCommand(double Thickness, IStaticCustomizationTarget Target, PageObjectKey PageObjectKey)
{
}

[TrackMetric("{3DF4D3A3-143E-4FF5-B499-D7F29F82A845}")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[VisualizeProgress]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttBorderThicknessCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetGanttBorderThicknessCommandHandler : ICommandHandler<SetGanttBorderThicknessCommand, ICommandContext>
{
    public void Execute(SetGanttBorderThicknessCommand command, ICommandContext commandContext)
    {
        commandContext.Run(ProjectProcesses.ChangePageObjectProcess.Create<GanttObject>(
            command.PageObjectKey,
            new SetGanttObjectBorderThicknessProcess(command.Target, command.Thickness)));
    }
}
