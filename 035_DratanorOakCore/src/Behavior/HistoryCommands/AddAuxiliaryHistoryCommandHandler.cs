/*
 * Adds an auxiliary by running an AddAuxiliaryProcess in the given context.
 */
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class AddAuxiliaryHistoryCommandHandler : IHistoryCommandHandler<AddAuxiliaryHistoryCommand>
    {
        public void Execute(AddAuxiliaryHistoryCommand command, IHistoryCommandContext ctx)
        {
            // The process receives the value DeepUnique.Auxiliary returns, not command.Auxiliary
            // directly.
            var auxiliary = DeepUnique.Auxiliary(command.Auxiliary);

            ctx.Run(new AddAuxiliaryProcess(command.PlotDefinitionKey, auxiliary));
        }
    }
}
