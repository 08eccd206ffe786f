/*
 * Sets the category axis tickmark position by running, for the plot definition with the command's
 * key, a process that applies the tickmark position.
 */
namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
    using Dratanor.Oak.Core.Processes.ProjectProcesses;

    public sealed class SetCategoryAxisTickmarkPositionHistoryCommandHandler : IHistoryCommandHandler<SetCategoryAxisTickmarkPositionHistoryCommand>
    {
        public void Execute(SetCategoryAxisTickmarkPositionHistoryCommand command, IHistoryCommandContext ctx)
        {
            ctx.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new SetCategoryAxisTickmarkPositionProcess(command.TickmarkPosition)));
        }
    }
}
