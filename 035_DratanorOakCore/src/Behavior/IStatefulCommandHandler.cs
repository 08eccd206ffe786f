/*
 * A prepared command that can be executed, evaluated, or attempted through TryExecute, which
 * reports success as a bool.
 */
namespace Dratanor.Oak.Core.Behavior
{
    using Dratanor.Oak.Core.Evaluators;

    public interface IStatefulCommandHandler : ICommandHandler, ICommandEvaluator
    {
        bool TryExecute();
    }
}
