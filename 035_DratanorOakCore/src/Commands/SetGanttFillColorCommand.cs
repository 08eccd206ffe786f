/*
 * Pairs a command holding a color pointer, a styling target and a Gantt page object key with a
 * handler that turns it into a fill-color change. The handler builds SetGanttFillColorProcess from
 * the target and color, wraps it in a page-object change for the GanttObject at the command's key,
 * and runs it on the context it is given.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Theming;
using Dratanor.Analytics;

namespace Dratanor.Oak.Core.Commands;

public sealed class SetGanttFillColorCommand
{
    public SetGanttFillColorCommand(IColorPointer color, Modification.Styling.IStaticCustomizationTarget target, DocumentModel.PageObjectKey pageObjectKey)
    {
        Color = color;
        Target = target;
        PageObjectKey = pageObjectKey;
    }

    /// <summary>
    /// Get-only; the constructor sets it once and does no null check on any argument.
    /// </summary>
    public IColorPointer Color { get; }
    public DocumentModel.PageObjectKey PageObjectKey { get; }
    public Modification.Styling.IStaticCustomizationTarget Target { get; }
}

[VisualizeProgress]
[TrackMetric("{0E3B02C2-3875-4EB2-8605-A76BE8BDBA14}")]
[RequiredLicenseCapability(Dratanor.WebApi.Models.LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttFillColorCommand, ICommandContext>))]
public sealed class SetGanttFillColorCommandHandler : ICommandHandler<SetGanttFillColorCommand, ICommandContext>
{
    public void Execute(SetGanttFillColorCommand command, ICommandContext ctx)
    {
        ctx.Run(ChangePageObjectProcess.Create<DocumentModel.GanttObject>(command.PageObjectKey, new SetGanttFillColorProcess(command.Target, command.Color)));
    }
}
