/*
 * A command handler that wraps another handler, exposed through Inner, so handlers can be layered.
 */
namespace Dratanor.Oak.Core.Behavior
{
    public interface ICommandHandlerDecorator<TCommand, TCommandContext> : ICommandHandler<TCommand, TCommandContext>
    {
        ICommandHandlerBase<TCommand, TCommandContext> Inner { get; }
    }
}
