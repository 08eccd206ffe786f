/*
 * Sets a table object's static background color: a background process is built from the command,
 * then run inside a page object change process typed to TableObject for the command's key.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Unlike the series handlers, this class is not sealed.
/// </summary>
[VisualizeProgress]
[TrackMetric("F11FF492-BC05-4523-97C5-95D01718D8EE")]
[HasValidLicense]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetStaticBackgroundColorCommand, ICommandContext>))]
public class SetStaticBackgroundColorCommandHandler : ICommandHandler<SetStaticBackgroundColorCommand, ICommandContext>
{
    public void Execute(SetStaticBackgroundColorCommand command, ICommandContext ctx)
    {
        var process = new SetTableObjectStaticBackgroundColorProcess(command.Background, command.Target);
        ctx.Run(new ChangePageObjectProcess<TableObject>(command.TableObjectKey, process));
    }
}
