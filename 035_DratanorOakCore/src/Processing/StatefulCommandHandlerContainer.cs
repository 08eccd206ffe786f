/*
 * Builds ready-to-run stateful command handlers. For each command it gets the handler from the
 * scoped dependency factory and adapts async handlers to the synchronous interface. It can add
 * metrics tracking and progress recording decorators, then binds the command and a context
 * factory. The result is paired with an evaluator resolved from the handler. Bake obtains contexts
 * from the context factory, passing this container; BakeInner reuses a context the caller
 * supplies.
 */
using System;
using Dratanor.Analytics;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Evaluators;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Behavior;
using ICommandEvaluator = Dratanor.Oak.Core.Behavior.ICommandEvaluator;

namespace Dratanor.Oak.Core.Processing;

public sealed class StatefulCommandHandlerContainer : IStatefulCommandHandlerContainer, IInnerCommandContainer
{
    #region Constructors

    public StatefulCommandHandlerContainer(ICommandContextFactory commandContextFactory,
                                           IScopedDependencyFactory dependencyFactory,
                                           IProgressRecorder progressRecorder,
                                           IMetricsTracker metricsTracker,
                                           ICommandEvaluatorRootResolver commandEvaluatorResolver,
                                           IAsyncCommandHandlerAdapterProvider asyncAdapterProvider)
    {
        _commandContextFactory = commandContextFactory;
        _dependencyFactory = dependencyFactory;
        _progressRecorder = progressRecorder;
        _metricsTracker = metricsTracker;
        _commandEvaluatorResolver = commandEvaluatorResolver;
        _asyncAdapterProvider = asyncAdapterProvider;
    }

    #endregion

    private StatefulCommandHandler BakeWithContextFactory<TCommand>(TCommand command,
                                                                    Func<ICommandContext> commandContextFactory)
    {
        // The handler is requested by its common base interface, so one lookup covers both sync
        // and async implementations.
        var handler = _dependencyFactory.GetInstance<ICommandHandlerBase<TCommand, ICommandContext>>();

        switch (handler)
        {
            case ICommandHandler<TCommand, ICommandContext> syncHandler:
            {
                // The evaluator comes from the undecorated handler, so it reflects the handler
                // itself and not any decorator added below.
                var evaluator = ResolveEvaluator(syncHandler);

                // Metrics tracking wraps the handler first and progress recording wraps that. This
                // makes the progress decorator the outermost layer, enclosing the metrics
                // decorator.
                return new StatefulCommandHandler(new BakedCommandHandler<TCommand>(syncHandler.Pipe(ResolveMetricsTracking)
                                                                                          .Pipe(ResolveVisualizeProgress),
                    command, commandContextFactory), evaluator);
            }
            case IAsyncCommandHandler<TCommand, ICommandContext> asyncHandler:
            {
                var evaluator = ResolveEvaluator(asyncHandler);

                // Async handlers are adapted to the synchronous handler interface first, so the
                // same decorators apply. The evaluator is still resolved from the async handler
                // itself.
                return new StatefulCommandHandler(new BakedCommandHandler<TCommand>(_asyncAdapterProvider.Create(asyncHandler)
                                                                                                          .Pipe(ResolveMetricsTracking)
                                                                                                          .Pipe(ResolveVisualizeProgress),
                    command, commandContextFactory), evaluator);
            }
            // A handler implementing neither interface ends up here, and so does a null result,
            // because null matches no type pattern.
            default:
                throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Resolves the evaluation strategy for the command handler.
    /// </summary>
    /// <param name="handler">The command handler to get evaluator attributes from</param>
    /// <typeparam name="TCommand">The command type</typeparam>
    /// <returns>An evaluation mode</returns>
    private ICommandEvaluator ResolveEvaluator<TCommand>(ICommandHandlerBase<TCommand, ICommandContext> handler) =>
        _commandEvaluatorResolver.Resolve(handler) ?? new Behavior.Evaluators.CanExecuteEvaluator();

    /// <summary>
    /// Decorates only when the resolver reports a metrics id for this handler; that id is then
    /// passed to the decorator.
    /// </summary>
    private ICommandHandler<TCommand, ICommandContext> ResolveMetricsTracking<TCommand>(
        ICommandHandler<TCommand, ICommandContext> handler)
    {
        if (_commandEvaluatorResolver.ResolveMetricsTracker(handler, out var id))
        {
            handler = handler.Decorate(_metricsTracker, id);
        }

        return handler;
    }

    /// <summary>
    /// Adds progress recording only when the resolver reports it for this handler; otherwise the
    /// handler is returned unchanged.
    /// </summary>
    private ICommandHandler<TCommand, ICommandContext> ResolveVisualizeProgress<TCommand>(
        ICommandHandler<TCommand, ICommandContext> handler)
    {
        if (_commandEvaluatorResolver.ResolveProgressRecorder(handler))
        {
            handler = handler.Decorate(_progressRecorder);
        }

        return handler;
    }

    #region Fields

    private readonly IAsyncCommandHandlerAdapterProvider _asyncAdapterProvider;
    private readonly ICommandContextFactory _commandContextFactory;
    private readonly ICommandEvaluatorRootResolver _commandEvaluatorResolver;
    private readonly IScopedDependencyFactory _dependencyFactory;
    private readonly IMetricsTracker _metricsTracker;
    private readonly IProgressRecorder _progressRecorder;
    #endregion

    #region IInnerCommandContainer

    /// <summary>
    /// The caller's existing context is bound, so the inner command shares it instead of getting
    /// one from the context factory.
    /// </summary>
    public IStatefulCommandHandler BakeInner<TCommand>(TCommand command, ICommandContext commandContext) =>
        BakeWithContextFactory(command, () => commandContext);

    #endregion

    #region IStatefulCommandHandlerContainer

    /// <summary>
    /// The lambda delays context creation until the baked handler invokes it, and it passes this
    /// container to the context factory.
    /// </summary>
    public IStatefulCommandHandler Bake<TCommand>(TCommand command) =>
        BakeWithContextFactory(command, () => _commandContextFactory.Create(this));

    #endregion
}
