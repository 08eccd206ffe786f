/*
 * Sets a Gantt border color for one page object by running a single page-object change process
 * that carries the requested color and customization target.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Value is an IColorPointer rather than a concrete color, and it is passed through together with
/// Target.
/// </summary>
public sealed record SetGanttBorderColorCommand(IColorPointer Value, IStaticCustomizationTarget Target, PageObjectKey PageObjectKey);

[VisualizeProgress]
[Dratanor.Analytics.TrackMetric("{EB35764E-7889-4739-BFEB-8E93C557640D}")]
[RequiredLicenseCapability(Dratanor.WebApi.Models.LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttBorderColorCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetGanttBorderColorCommandHandler : ICommandHandler<SetGanttBorderColorCommand, ICommandContext>
{
    public void Execute(SetGanttBorderColorCommand command, ICommandContext commandContext)
    {
        // There is no Gantt structure or granularity wrapper here. The process takes the target
        // first and the value second, the reverse of the record's order.
        commandContext.Run(ChangePageObjectProcess.Create(command.PageObjectKey, new SetGanttBorderColorProcess(command.Target, command.Value)));
    }
}
