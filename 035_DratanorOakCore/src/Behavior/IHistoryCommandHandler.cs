/*
 * Handler contract for commands that change the project through an IHistoryCommandContext.
 */
namespace Dratanor.Oak.Core.Behavior
{
    public interface IHistoryCommandHandler<TCommand>
    {
        void Execute(TCommand command, IHistoryCommandContext ctx);
    }
}
