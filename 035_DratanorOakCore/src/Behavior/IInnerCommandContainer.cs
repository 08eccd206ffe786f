/*
 * Extends the stateful container with BakeInner, which prepares a command to run under an existing
 * command context.
 */
namespace Dratanor.Oak.Core.Behavior
{
    public interface IInnerCommandContainer : IStatefulCommandHandlerContainer
    {
        IStatefulCommandHandler BakeInner<TCommand>(
            TCommand command,
            ICommandContext commandContext);
    }
}
