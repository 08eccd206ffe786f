/*
 * Pairs a command holding a page object key, a styling target and a font style with a handler that
 * sets that style on a Gantt object. Execute wraps SetGanttObjectFontStyleProcess, built from the
 * target and style, in a GanttObject page-object change at the key, and runs it through the
 * context.
 */
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Analytics;

namespace Dratanor.Oak.Core.Commands;

public sealed class SetGanttFontStyleCommand
{
    /// <summary>
    /// Takes its parameters in the order key, target, style, unlike the color and size commands,
    /// which take the value first and the key last.
    /// </summary>
    public SetGanttFontStyleCommand(DocumentModel.PageObjectKey pageObjectKey, Modification.Styling.IStaticCustomizationTarget target, FontStyle fontStyle)
    {
        PageObjectKey = pageObjectKey;
        Target = target;
        FontStyle = fontStyle;
    }

    public FontStyle FontStyle { get; }
    public DocumentModel.PageObjectKey PageObjectKey { get; }
    public Modification.Styling.IStaticCustomizationTarget Target { get; }
}

[VisualizeProgress]
[TrackMetric("{40326D1C-4244-4D1D-A018-FC838DD6875B}")]
[RequiredLicenseCapability(Dratanor.WebApi.Models.LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttFontStyleCommand, ICommandContext>))]
public sealed class SetGanttFontStyleCommandHandler : ICommandHandler<SetGanttFontStyleCommand, ICommandContext>
{
    public void Execute(SetGanttFontStyleCommand command, ICommandContext ctx)
    {
        ctx.Run(ChangePageObjectProcess.Create<DocumentModel.GanttObject>(command.PageObjectKey, new SetGanttObjectFontStyleProcess(command.Target, command.FontStyle)));
    }
}
