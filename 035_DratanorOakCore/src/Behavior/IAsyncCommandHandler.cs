/*
 * Asynchronous counterpart of the command handler; ExecuteAsync returns a Task for the command and
 * its context.
 */
namespace Dratanor.Oak.Core.Behavior
{
    public interface IAsyncCommandHandler<TCommand, TCommandContext> : ICommandHandlerBase<TCommand, TCommandContext>
    {
        System.Threading.Tasks.Task ExecuteAsync(TCommand command, TCommandContext commandContext);
    }
}
