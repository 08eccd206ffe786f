/*
 * Declares a parameterless handler, and a typed handler that executes a command with its context
 * and returns nothing.
 */
namespace Dratanor.Oak.Core.Behavior
{
    public interface ICommandHandler
    {
        void Execute();
    }

    public interface ICommandHandler<TCommand, TCommandContext> : ICommandHandlerBase<TCommand, TCommandContext>
    {
        void Execute(TCommand command, TCommandContext commandContext);
    }
}
