/*
 * Handles the command that sets a static secondary fill color on a table. It builds a
 * color-setting process from the command's color and target, wraps it in a page-object change for
 * the table's key, and runs that through the context.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("2202A1FE-9E34-482E-BD93-7E858078F9D3")]
[HasValidLicense]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetStaticSecondaryFillColorCommand, ICommandContext>), false, "CommandHandlers", null)]
public class SetStaticSecondaryFillColorCommandHandler
    : ICommandHandler<SetStaticSecondaryFillColorCommand, ICommandContext>
{
    public void Execute(SetStaticSecondaryFillColorCommand command, ICommandContext ctx)
    {
        var process = new SetTableObjectStaticSecondaryFillColorProcess(command.Color, command.Target);

        // Only the outer ChangePageObjectProcess<TableObject> is handed to ctx.Run; the inner
        // color process travels inside it together with the table object key.
        ctx.Run(new ChangePageObjectProcess<TableObject>(command.TableObjectKey, process));
    }
}
