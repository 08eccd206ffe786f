using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.DataServiceProcesses;
using Dratanor.Data.DataServices;

namespace Dratanor.Oak.Core.Commands
{
    /// <summary>
    /// A command to change the data settings according to the given data service.
    /// </summary>
    public sealed record ReplaceDataServiceCommand(IDataService DataService);

    /// <summary>
    /// Handles the command set to change the data settings according to the given data service..
    /// </summary>
    [VisualizeProgress]
    [TrackMetric("a8d880b6-b750-4752-a954-2f5bfa8318e2")]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<ReplaceDataServiceCommand, ICommandContext>))]
    public sealed class ReplaceDataServiceCommandHandler : ICommandHandler<ReplaceDataServiceCommand, ICommandContext>
    {
        /// <summary>
        /// Handles the command to change the used data service.
        /// </summary>
        /// <param name="command">The command that triggered this event.</param>
        /// <param name="ctx">The command execution context.</param>
        public void Execute(ReplaceDataServiceCommand command, ICommandContext ctx)
        {
            // The replacement is applied in a single process; unlike the import definition
            // commands, no data fetch is started here.
            var process = new ReplaceDataServiceProcess(command.DataService);
            ctx.Run(process);
        }
    }
}
