namespace Dratanor.Oak.Core.Behavior
{
    /// <summary>
    /// Computes the evaluator that a command handler asks for through its attributes.
    /// </summary>
    public interface ICommandEvaluatorResolver
    {
        /// <summary>
        /// Returns null when the handler asks for no evaluator.
        /// </summary>
        ICommandEvaluator Resolve<TCommand>(ICommandHandlerBase<TCommand, ICommandContext> handler);
    }
}
