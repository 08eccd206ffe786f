/*
 * Wraps an asynchronous handler as a synchronous ICommandHandler with the same command and context
 * types.
 */
namespace Dratanor.Oak.Core.Behavior
{
    public interface IAsyncCommandHandlerAdapterProvider
    {
        ICommandHandler<TCommand, TCommandContext> Create<TCommand, TCommandContext>(
            IAsyncCommandHandler<TCommand, TCommandContext> inner);
    }
}
