namespace Dratanor.Oak.Core.Behavior
{
    using Dratanor.Oak.Core.Evaluators;
    using System;

    /// <summary>
    /// Defines a command evaluator root resolver responsible for resolving command evaluator trees.
    /// Can easily be inherited in order to customize the evaluator collection for a specific profile.
    /// </summary>
    public interface ICommandEvaluatorRootResolver
    {
        /// <summary>
        /// Returns whether a progress recorder was found for this handler.
        /// </summary>
        bool ResolveProgressRecorder<TCommand>(ICommandHandler<TCommand, ICommandContext> handler);

        /// <summary>
        /// Resolves the synchronous metric tracker.
        /// </summary>
        /// <typeparam name="TCommand">The command that the evaluator receives.</typeparam>
        /// <seealso cref="System.Guid"/>
        /// <param name="handler">The command handler used for dependency injection.</param>
        /// <param name="actionId">Returns action ID.</param>
        /// <returns><see langword="true"/> if a metric tracker was resolved; otherwise, <see langword="false"/>.</returns>
        bool ResolveMetricsTracker<TCommand>(ICommandHandler<TCommand, ICommandContext> handler, out Guid actionId);

        /// <summary>
        /// Instantiates a new command evaluator instance.
        /// </summary>
        /// <typeparam name="TCommand">The command that the evaluator is about to receive.</typeparam>
        /// <param name="handler">The command handler used for dependency injection.</param>
        /// <returns>A command evaluator that manages the sequential evaluation process of a command.</returns>
        ICommandEvaluator Resolve<TCommand>(ICommandHandlerBase<TCommand, ICommandContext> handler);
    }
}
