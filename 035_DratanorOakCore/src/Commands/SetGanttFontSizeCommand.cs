/*
 * Pairs a command holding a font size value, a styling target and a page object key with a handler
 * that resizes text on a Gantt object. The handler builds SetGanttObjectFontSizeProcess from the
 * target and then the size, wraps it in a GanttObject page-object change at the command's key, and
 * runs it on the supplied context.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Analytics;

namespace Dratanor.Oak.Core.Commands;

public sealed class SetGanttFontSizeCommand
{
    public SetGanttFontSizeCommand(IFontSizeValue size, Modification.Styling.IStaticCustomizationTarget target, DocumentModel.PageObjectKey pageObjectKey)
    {
        Size = size;
        Target = target;
        PageObjectKey = pageObjectKey;
    }

    public DocumentModel.PageObjectKey PageObjectKey { get; }
    /// <summary>
    /// Typed as the IFontSizeValue interface, so whatever implementation the caller supplies is
    /// carried through to the process unchanged.
    /// </summary>
    public IFontSizeValue Size { get; }
    public Modification.Styling.IStaticCustomizationTarget Target { get; }
}

[VisualizeProgress]
[TrackMetric("DF3405FE-4F81-4F18-A3A0-52BE33725A10")]
[RequiredLicenseCapability(Dratanor.WebApi.Models.LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttFontSizeCommand, ICommandContext>))]
public sealed class SetGanttFontSizeCommandHandler : ICommandHandler<SetGanttFontSizeCommand, ICommandContext>
{
    public void Execute(SetGanttFontSizeCommand command, ICommandContext ctx)
    {
        ctx.Run(ChangePageObjectProcess.Create<DocumentModel.GanttObject>(command.PageObjectKey, new SetGanttObjectFontSizeProcess(command.Target, command.Size)));
    }
}
