using Dratanor.Analytics;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior.Evaluators;
using Dratanor.Oak.Core.Resources;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reflection;
using Dratanor.Oak.Core.Evaluation;

namespace Dratanor.Oak.Core.Behavior
{
    /// <summary>
    /// A container class for handlers of commands that own a state.
    /// </summary>
    /// <typeparam name="TCommandContext">The type of command context that is owned by the handlers in this container.</typeparam>
    public sealed class StatefulCommandHandlerContainer<TCommandContext> : IStatefulCommandHandlerContainer, IInnerCommandContainer
        where TCommandContext : ICommandContext
    {
        /// <summary>
        /// Turns an asynchronous handler into a synchronous one, as the handlers baked here run synchronously.
        /// </summary>
        private readonly IAsyncCommandHandlerAdapterProvider _asyncAdapterProvider;

        /// <summary>
        /// A factory for creating instance of <see cref="ICommandContext"/>.
        /// </summary>
        private readonly Func<ICommandContext> _commandContextFactory;

        /// <summary>
        /// The command evaluator resolving instance for computing the appropriate evaluators for inner command handlers.
        /// </summary>
        private readonly ICommandEvaluatorResolver _commandEvaluatorResolver;

        /// <summary>
        /// A dictionary of user-defined command evaluators, indexed by the command they take queries about.
        /// </summary>
        private readonly Dictionary<Type, ICommandEvaluator> _commandEvaluators = new Dictionary<Type, ICommandEvaluator>();

        /// <summary>
        /// A factory for constructing new instances of commands.
        /// </summary>
        private readonly IScopedDependencyFactory _dependencyFactory;

        /// <summary>
        /// A list of <see cref="IDisposable"/> types that are bound to the lifetime of this instance.
        /// </summary>
        private readonly List<IDisposable> _disposables = new List<IDisposable>();

        /// <summary>
        /// The metrics tracker to update based on any commands that have been decorated with <see cref="TrackMetricAttribute"/>.
        /// </summary>
        private readonly IMetricsTracker _metricsTracker;

        /// <summary>
        /// The progress recorder to update based on any commands that have been flagged with the progress attribute.
        /// </summary>
        private readonly IProgressRecorder _progressRecorder;

        /// <summary>
        /// Initializes a new instance of the <see cref="StatefulCommandHandlerContainer{TCommandContext}"/> class.
        /// </summary>
        /// <param name="commandContextFactory">A factory for constructing command context instances.</param>
        /// <param name="dependencyFactory">A factory for constructing command instances.</param>
        /// <param name="progressRecorder">The progress recorder to update based on queried commands.</param>
        /// <param name="metricsTracker">The metrics tracker to update based on queried commands.</param>
        /// <param name="commandEvaluatorResolver">A resolving instance for constructing command evaluator instances.</param>
        /// <param name="asyncAdapterProvider">Adapts the asynchronous handlers to the synchronous form.</param>
        public StatefulCommandHandlerContainer(Func<IInnerCommandContainer, Func<ICommandContext>> commandContextFactory,
                                               IScopedDependencyFactory dependencyFactory,
                                               IProgressRecorder progressRecorder,
                                               IMetricsTracker metricsTracker,
                                               ICommandEvaluatorResolver commandEvaluatorResolver,
                                               IAsyncCommandHandlerAdapterProvider asyncAdapterProvider)
        {
            // The outer function runs during construction, before the remaining fields are
            // assigned. It should only capture the container and not call into it yet. The
            // resulting factory is stored once and shared by every Bake call.
            _commandContextFactory = commandContextFactory(this);
            _dependencyFactory = dependencyFactory;
            _progressRecorder = progressRecorder;
            _metricsTracker = metricsTracker;
            _commandEvaluatorResolver = commandEvaluatorResolver;
            _asyncAdapterProvider = asyncAdapterProvider;
        }

        /// <summary>
        /// Constructs a handler for the given command instance using the given factory.
        /// </summary>
        /// <typeparam name="TCommand">The type of command being handled.</typeparam>
        /// <param name="command">The command instance from where to pull prerequisite information.</param>
        /// <param name="factory">The command context factory to use when executing commands;</param>
        /// <returns>A new command evaluator instance.</returns>
        private IStatefulCommandHandler BakeWithContextFactory<TCommand>(TCommand command, Func<ICommandContext> factory)
        {
            // A fresh handler is taken from the scoped factory on every bake, under the service type
            // the registrations use. The evaluator is resolved from this undecorated handler, before
            // any metrics or progress wrapping.
            var registered = _dependencyFactory.GetInstance<ICommandHandlerBase<TCommand, ICommandContext>>();
            var evaluator = ResolveEvaluator(registered);

            // An asynchronous handler is turned into a synchronous one first, so the decorators only
            // see the synchronous form; its attributes are still read from the handler as registered.
            var handler = registered switch
            {
                ICommandHandler<TCommand, ICommandContext> syncHandler => syncHandler,
                IAsyncCommandHandler<TCommand, ICommandContext> asyncHandler => _asyncAdapterProvider.Create(asyncHandler),
                _ => throw new NotSupportedException()
            };

            // Decoration order is fixed: metrics tracking wraps the raw handler, progress
            // visualization wraps that, and only then are the command and context factory bound
            // and the evaluator attached.
            return handler.Pipe(h => ResolveMetricsTracking(h, registered))
                          .Pipe(h => ResolveVisualizeProgress(h, registered))
                          .Pipe(h => new BakedCommandHandler<TCommand>(h, command, factory))
                          .Pipe(h => new StatefulCommandHandler(h, evaluator));
        }

        /// <summary>
        /// Computes the most appropriate command evaluator for the given handler.
        /// </summary>
        /// <typeparam name="TCommand">The type of command being handled.</typeparam>
        /// <param name="handler">The handler whose evaluator is computed.</param>
        /// <returns>The most fitting command evaluator in this container for the given handler.</returns>
        private ICommandEvaluator ResolveEvaluator<TCommand>(ICommandHandlerBase<TCommand, ICommandContext> handler)
        {
            // There are two possible sources: the resolver's evaluator for this handler, and one
            // registered through AddRegistration for exactly TCommand. The lookup uses
            // typeof(TCommand) only, so a registration for a base or interface type is not found.
            // When nothing is registered, TryGetValue leaves registeredEvaluator null.
            var resolvedEvaluator = _commandEvaluatorResolver.Resolve(handler);
            _commandEvaluators.TryGetValue(typeof(TCommand), out var registeredEvaluator);

            var evaluators = ImmutableArray.Create(resolvedEvaluator, registeredEvaluator)
                                           .ExceptNulls();

            // With no evaluator from either source, CanExecuteEvaluator is the default. With one,
            // that evaluator is used directly. With both, they are combined, e.g. resolver plus
            // registration gives an AllEvaluatorDecorator over two evaluators.
            switch (evaluators.Count())
            {
                case 0: return new CanExecuteEvaluator();
                case 1: return evaluators.Single();
                default: return new AllEvaluatorDecorator(evaluators.ToArray());
            }
        }

        /// <summary>
        /// Resolves whether the given command needs metrics tracking, and decorates it as it does.
        /// </summary>
        /// <typeparam name="TCommand">The type of command being handled.</typeparam>
        /// <param name="handler">The handler for the command.</param>
        /// <param name="registered">The handler as registered, whose class carries the attribute.</param>
        /// <returns>The handler, decorated with capabilities for tracking metrics upon execution if needed.</returns>
        private ICommandHandler<TCommand, ICommandContext> ResolveMetricsTracking<TCommand>(ICommandHandler<TCommand, ICommandContext> handler, ICommandHandlerBase<TCommand, ICommandContext> registered)
        {
            // The attribute is read from the handler's runtime class, so it has to be placed on
            // the handler type, not on the command type.
            var metricAttribute = registered.GetType().GetCustomAttribute<TrackMetricAttribute>();
            if (metricAttribute != null)
            {
                handler = handler.Decorate(_metricsTracker, metricAttribute.ActionId);
            }

            return handler;
        }

        /// <summary>
        /// Resolves whether the given command needs progress visualization, and decorates it as it does.
        /// </summary>
        /// <typeparam name="TCommand">The type of command being handled.</typeparam>
        /// <param name="handler">The handler for the command.</param>
        /// <param name="registered">The handler as registered, whose class carries the attribute.</param>
        /// <returns>The handler, decorated with capabilities for visualizing progress when executed if needed.</returns>
        private ICommandHandler<TCommand, ICommandContext> ResolveVisualizeProgress<TCommand>(ICommandHandler<TCommand, ICommandContext> handler, ICommandHandlerBase<TCommand, ICommandContext> registered)
        {
            var progressAttribute = registered.GetType().GetCustomAttribute<VisualizeProgressAttribute>();
            if (progressAttribute != null)
            {
                handler = handler.Decorate(_progressRecorder);
            }

            return handler;
        }

        /// <inheritdoc />
        public void AddRegistration<TCommand>(ICommandEvaluator evaluator)
        {
            // Dictionary.Add throws ArgumentException if TCommand is already registered. A
            // registration only affects handlers baked afterwards, because evaluators are resolved
            // at bake time.
            _commandEvaluators.Add(typeof(TCommand), evaluator);
        }

        /// <inheritdoc />
        /// <exception cref="ArgumentNullException">If either command or commandContext is null.</exception>
        /// <exception cref="InvalidCastException">
        /// If the provided <see cref="ICommandContext"/> instance's <b>dynamic type</b> is not compatible with
        /// <see cref="TCommandContext"/>, and could not be handled by a handler in this container.
        /// </exception>
        public IStatefulCommandHandler BakeInner<TCommand>(TCommand command, ICommandContext commandContext)
        {
            // The given context is captured, so the baked handler always uses this exact instance
            // instead of the container's shared factory.
            return BakeWithContextFactory(command, () => commandContext);
        }

        /// <inheritdoc />
        /// <exception cref="ArgumentNullException">If command is null.</exception>
        public IStatefulCommandHandler Bake<TCommand>(TCommand command)
        {
            return BakeWithContextFactory(command, _commandContextFactory);
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // Disposables are released in the order they were registered.
            foreach (var disposable in _disposables)
            {
                disposable.Dispose();
            }
        }

        /// <inheritdoc />
        public void RegisterDisposable(IDisposable disposable) => _disposables.Add(disposable);
    }
}
