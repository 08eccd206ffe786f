/*
 * Handler contract for commands whose Execute takes only the command.
 */
namespace Dratanor.Oak.Core.Behavior
{
    public interface ICommandHandler<TCommand>
    {
        void Execute(TCommand command);
    }
}
