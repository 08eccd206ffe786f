/*
 * Removes an auxiliary by running a process for the plot definition with the given key, which
 * applies a removal process for the auxiliary's key.
 */
namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
    using Dratanor.Oak.Core.Processes.ProjectProcesses;

    public sealed class RemoveAuxiliaryHistoryCommandHandler : IHistoryCommandHandler<RemoveAuxiliaryHistoryCommand>
    {
        public void Execute(RemoveAuxiliaryHistoryCommand command, IHistoryCommandContext ctx)
        {
            ctx.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new RemoveAuxiliaryProcess(command.AuxiliaryKey)));
        }
    }
}
