/*
 * Pairs a command holding a color pointer, a styling target and a page object key with a handler
 * that recolors text on a Gantt object. The handler passes the target and then the color to
 * SetGanttObjectFontColorProcess, wraps it in a GanttObject page-object change at the key, and
 * runs it through the context.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Theming;
using Dratanor.Analytics;

namespace Dratanor.Oak.Core.Commands;

public sealed class SetGanttFontColorCommand
{
    public SetGanttFontColorCommand(IColorPointer color, Modification.Styling.IStaticCustomizationTarget target, DocumentModel.PageObjectKey pageObjectKey)
    {
        Color = color;
        Target = target;
        PageObjectKey = pageObjectKey;
    }

    public IColorPointer Color { get; }
    public DocumentModel.PageObjectKey PageObjectKey { get; }
    public Modification.Styling.IStaticCustomizationTarget Target { get; }
}

/// <summary>
/// Registered as a scoped ICommandHandlerBase for this command, and gated on the Edit license
/// capability.
/// </summary>
[VisualizeProgress]
[TrackMetric("ABE05526-2528-4F6D-8BDD-CEE12B6CB6AB")]
[RequiredLicenseCapability(Dratanor.WebApi.Models.LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttFontColorCommand, ICommandContext>))]
public sealed class SetGanttFontColorCommandHandler : ICommandHandler<SetGanttFontColorCommand, ICommandContext>
{
    public void Execute(SetGanttFontColorCommand command, ICommandContext ctx)
    {
        ctx.Run(ChangePageObjectProcess.Create<DocumentModel.GanttObject>(command.PageObjectKey, new SetGanttObjectFontColorProcess(command.Target, command.Color)));
    }
}
