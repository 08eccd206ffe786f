/*
 * Sets the positions of several page objects at once from a dictionary of positions keyed by page
 * object.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands;

public sealed class SetMultiplePositionCommand
{
    public SetMultiplePositionCommand(ImmutableDictionary<PageObjectKey, IPositionDefinition> positions)
    {
        // A null dictionary throws ArgumentNullException, while an empty one is accepted and left
        // to the handler.
        Positions = positions ?? throw new ArgumentNullException(nameof(positions));
    }

    public ImmutableDictionary<PageObjectKey, IPositionDefinition> Positions { get; }
}

[VisualizeProgress]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetMultiplePositionCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetMultiplePositionCommandHandler : ICommandHandler<SetMultiplePositionCommand, ICommandContext>
{
    public void Execute(SetMultiplePositionCommand command, ICommandContext ctx)
    {
        // An empty dictionary returns early, so no process is run on the context.
        if (command.Positions.Count == 0)
        {
            return;
        }

        // Every position goes into one process instead of one process per page object.
        ctx.Run(new SetMultiplePageObjectPositionsProcess(command.Positions));
    }
}
