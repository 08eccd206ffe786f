/*
 * Runs a command with a given history command handler.
 */
namespace Dratanor.Oak.Core.Behavior
{
    public interface IHistoryCommandProcessor
    {
        void Execute<TCommand>(IHistoryCommandHandler<TCommand> handler, TCommand command);
    }
}
