/*
 * Pairs a command holding a font family key, a styling target and a page object key with a handler
 * that changes a Gantt object's font family. Execute forwards the target and font key to
 * SetGanttObjectFontFamilyProcess, wraps it in a GanttObject page-object change addressed by
 * PageObjectKey, and hands it to the context's Run.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Analytics;

namespace Dratanor.Oak.Core.Commands;

public sealed class SetGanttFontFamilyCommand
{
    /// <summary>
    /// Stores the three arguments as given; with no validation here, null references reach the
    /// process unchanged.
    /// </summary>
    public SetGanttFontFamilyCommand(FontFamilyKey fontKey, Modification.Styling.IStaticCustomizationTarget target, DocumentModel.PageObjectKey pageObjectKey)
    {
        FontKey = fontKey;
        Target = target;
        PageObjectKey = pageObjectKey;
    }

    public FontFamilyKey FontKey { get; }
    public DocumentModel.PageObjectKey PageObjectKey { get; }
    public Modification.Styling.IStaticCustomizationTarget Target { get; }
}

[VisualizeProgress]
[TrackMetric("98FC7924-E9CC-489D-B19F-AD0D9CF42845")]
[RequiredLicenseCapability(Dratanor.WebApi.Models.LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttFontFamilyCommand, ICommandContext>))]
public sealed class SetGanttFontFamilyCommandHandler : ICommandHandler<SetGanttFontFamilyCommand, ICommandContext>
{
    public void Execute(SetGanttFontFamilyCommand command, ICommandContext ctx)
    {
        ctx.Run(ChangePageObjectProcess.Create<DocumentModel.GanttObject>(command.PageObjectKey, new SetGanttObjectFontFamilyProcess(command.Target, command.FontKey)));
    }
}
