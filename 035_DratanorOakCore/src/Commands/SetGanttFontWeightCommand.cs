/*
 * Pairs a command holding a page object key, a styling target and a font weight with a handler
 * that sets that weight on a Gantt object. Execute builds SetGanttObjectFontWeightProcess from the
 * target and weight, wraps it in a GanttObject page-object change at the key, and runs it through
 * the context.
 */
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Analytics;

namespace Dratanor.Oak.Core.Commands;

public sealed class SetGanttFontWeightCommand
{
    /// <summary>
    /// Takes the key first and the weight last, the same order as the font style and underline
    /// commands.
    /// </summary>
    public SetGanttFontWeightCommand(DocumentModel.PageObjectKey pageObjectKey, Modification.Styling.IStaticCustomizationTarget target, FontWeight fontWeight)
    {
        PageObjectKey = pageObjectKey;
        Target = target;
        FontWeight = fontWeight;
    }

    public FontWeight FontWeight { get; }
    public DocumentModel.PageObjectKey PageObjectKey { get; }
    public Modification.Styling.IStaticCustomizationTarget Target { get; }
}

[VisualizeProgress]
[TrackMetric("{656D6584-CBEA-4677-8472-97796EB284A4}")]
[RequiredLicenseCapability(Dratanor.WebApi.Models.LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttFontWeightCommand, ICommandContext>))]
public sealed class SetGanttFontWeightCommandHandler : ICommandHandler<SetGanttFontWeightCommand, ICommandContext>
{
    public void Execute(SetGanttFontWeightCommand command, ICommandContext ctx)
    {
        ctx.Run(ChangePageObjectProcess.Create<DocumentModel.GanttObject>(command.PageObjectKey, new SetGanttObjectFontWeightProcess(command.Target, command.FontWeight)));
    }
}
