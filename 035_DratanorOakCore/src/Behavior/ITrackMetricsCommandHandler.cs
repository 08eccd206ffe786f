/*
 * Executes a command with its context and returns the execution data used for metrics tracking.
 */
namespace Dratanor.Oak.Core.Behavior
{

    public interface ITrackMetricsCommandHandler<TCommand, TCommandContext>
    {
        CommandExecutionData Execute(TCommand command, TCommandContext commandContext);
    }
}
