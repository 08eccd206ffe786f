/*
 * Adds the command's color schemes by running one AddColorSchemesProcess in the given context.
 */
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public class AddCustomColorSchemesHistoryCommandHandler : IHistoryCommandHandler<AddCustomColorSchemesHistoryCommand>
    {
        public void Execute(AddCustomColorSchemesHistoryCommand command, IHistoryCommandContext ctx)
        {
            ctx.Run(new AddColorSchemesProcess(command.CustomColorSchemes));
        }
    }
}
