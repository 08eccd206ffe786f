/*
 * Bakes a command value into a stateful handler that can be executed later.
 */
namespace Dratanor.Oak.Core.Behavior
{
    public interface IStatefulCommandHandlerContainer
    {
        IStatefulCommandHandler Bake<TCommand>(TCommand command);
    }
}
