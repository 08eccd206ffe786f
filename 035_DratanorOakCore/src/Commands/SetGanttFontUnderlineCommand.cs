/*
 * Pairs a command holding a page object key, a styling target and an underline flag with a handler
 * that sets underlining on a Gantt object. The handler wraps SetGanttObjectFontUnderlineProcess,
 * built from the target and flag, in a GanttObject page-object change at the key, and runs it on
 * the context.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Analytics;

namespace Dratanor.Oak.Core.Commands;

public sealed class SetGanttFontUnderlineCommand
{
    public SetGanttFontUnderlineCommand(DocumentModel.PageObjectKey pageObjectKey, Modification.Styling.IStaticCustomizationTarget target, bool isUnderline)
    {
        PageObjectKey = pageObjectKey;
        Target = target;
        IsUnderline = isUnderline;
    }

    /// <summary>
    /// A plain bool, not nullable, so every command carries an explicit on or off value for the
    /// process.
    /// </summary>
    public bool IsUnderline { get; }
    public DocumentModel.PageObjectKey PageObjectKey { get; }
    public Modification.Styling.IStaticCustomizationTarget Target { get; }
}

[VisualizeProgress]
[TrackMetric("{88AEF20A-1B81-4D0E-968D-4917B41C866D}")]
[RequiredLicenseCapability(Dratanor.WebApi.Models.LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttFontUnderlineCommand, ICommandContext>))]
public sealed class SetGanttFontUnderlineCommandHandler : ICommandHandler<SetGanttFontUnderlineCommand, ICommandContext>
{
    public void Execute(SetGanttFontUnderlineCommand command, ICommandContext ctx)
    {
        ctx.Run(ChangePageObjectProcess.Create<DocumentModel.GanttObject>(command.PageObjectKey, new SetGanttObjectFontUnderlineProcess(command.Target, command.IsUnderline)));
    }
}
