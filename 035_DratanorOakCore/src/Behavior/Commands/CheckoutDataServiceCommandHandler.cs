/*
 * Checks out data by asking the command's tracker for its data service with checked-out data, then
 * runs a ReplaceDataServiceCommand through the context so that service replaces the current one.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior.HistoryCommands;
using Dratanor.Oak.Core.Commands;

namespace Dratanor.Oak.Core.Behavior.Commands
{
    [VisualizeProgress]
    [TrackMetric("51c77291-9899-4252-a654-0d06230d943e")]
    public sealed class CheckoutDataServiceCommandHandler :
        ICommandHandler<CheckoutDataServiceCommand, ICommandContext>
    {
        public void Execute(CheckoutDataServiceCommand command, ICommandContext ctx)
        {
            var dataService = command.Tracker.WithCheckedOutData();
            ctx.Execute(new ReplaceDataServiceCommand(dataService));
        }
    }
}
