/*
 * Maps command handlers to evaluator factories and to per-handler flags for progress recording and
 * metrics tracking, all keyed by the handler's runtime type. CommandEvaluatorTypes holds three
 * lookups that its Builder fills and Build hands over. CommandEvaluatorRootResolver wraps it,
 * indexes the injected evaluator resolvers by AttributeType, and passes that index to whichever
 * factory matches a handler. Generic handler types are keyed by their open generic definition, so
 * one entry covers every closed form.
 */
using System;
using System.Collections.Generic;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Evaluators;
using ICommandEvaluator = Dratanor.Oak.Core.Behavior.ICommandEvaluator;

namespace Dratanor.Oak.Core.Evaluation;

public sealed class CommandEvaluatorRootResolver : ICommandEvaluatorRootResolver
{
    private readonly CommandEvaluatorTypes CommandEvaluatorTypes;
    /// <summary>
    /// Keyed by each resolver's AttributeType; this whole dictionary is the argument passed to any
    /// factory found in the evaluator lookup.
    /// </summary>
    private readonly Dictionary<Type, ICommandEvaluatorResolver> RegisteredEvalutorMappings = new();

    public CommandEvaluatorRootResolver(
        CommandEvaluatorTypes commandEvaluatorTypes,
        IEnumerable<ICommandEvaluatorResolver> evaluatorMappers)
    {
        CommandEvaluatorTypes = commandEvaluatorTypes;
        foreach (var evaluatorMapper in evaluatorMappers)
        {
            // Dictionary.Add throws ArgumentException when two resolvers report the same
            // AttributeType, so construction fails on duplicates.
            RegisteredEvalutorMappings.Add(evaluatorMapper.AttributeType, evaluatorMapper);
        }
    }

    /// <summary>
    /// Returns null when no factory is registered for the handler's type, otherwise whatever the
    /// factory returns for the resolver index. Unlike the tracker and recorder checks, the
    /// handler's own type is looked up here without unwrapping decorators.
    /// </summary>
    public ICommandEvaluator? Resolve<TCommand>(ICommandHandlerBase<TCommand, ICommandContext> handler)
    {
        if (CommandEvaluatorTypes.TryGetEvaluatorFunc(handler, out var funcEvaluator))
        {
            return funcEvaluator(RegisteredEvalutorMappings);
        }
        return null;
    }

    public bool ResolveProgressRecorder<TCommand>(ICommandHandler<TCommand, ICommandContext> handler)
        => CommandEvaluatorTypes.TryGetProgressRecorder(handler);

    public bool ResolveMetricsTracker<TCommand>(ICommandHandler<TCommand, ICommandContext> handler, out Guid actionId)
        => CommandEvaluatorTypes.TryGetMetricsTracker(handler, out actionId);
}

public sealed class CommandEvaluatorTypes
{
    /// <summary>
    /// One factory per handler type; each takes the resolver index from
    /// CommandEvaluatorRootResolver and produces the evaluator.
    /// </summary>
    private readonly Dictionary<Type, Func<Dictionary<Type, ICommandEvaluatorResolver>, ICommandEvaluator>> EvaluatorLookup;
    /// <summary>
    /// Handler types that have metrics tracking, each mapped to the action id handed back by
    /// TryGetMetricsTracker.
    /// </summary>
    private readonly Dictionary<Type, Guid> HasMetricsTracker;
    private readonly HashSet<Type> HasProgressRecorder;

    /// <summary>
    /// Takes the builder's collections by reference, so entries added to the builder after Build
    /// still appear in the built instance.
    /// </summary>
    private CommandEvaluatorTypes(Builder builder)
    {
        EvaluatorLookup = builder.EvaluatorLookup;
        HasMetricsTracker = builder.HasMetricsTracker;
        HasProgressRecorder = builder.HasProgressRecorder;
    }

    public CommandEvaluatorTypes(
        Dictionary<Type, Func<Dictionary<Type, ICommandEvaluatorResolver>, ICommandEvaluator>> evaluatorLookup,
        Dictionary<Type, Guid> hasMetricsTracker,
        HashSet<Type> hasProgressRecorder
    )
    {
        EvaluatorLookup = evaluatorLookup;
        HasMetricsTracker = hasMetricsTracker;
        HasProgressRecorder = hasProgressRecorder;
    }

    public class Builder
    {
        public readonly Dictionary<Type, Func<Dictionary<Type, ICommandEvaluatorResolver>, ICommandEvaluator>> EvaluatorLookup;
        public readonly Dictionary<Type, Guid> HasMetricsTracker;
        public readonly HashSet<Type> HasProgressRecorder;

        public Builder()
        {
            EvaluatorLookup = new Dictionary<Type, Func<Dictionary<Type, ICommandEvaluatorResolver>, ICommandEvaluator>>();
            HasMetricsTracker = new Dictionary<Type, Guid>();
            HasProgressRecorder = new HashSet<Type>();
        }

        /// <summary>
        /// The counts only pre-size the collections; adding more entries than given still works.
        /// </summary>
        public Builder(int evaluatorCount, int metricsTrackerCount, int progressRecorderCount)
        {
            EvaluatorLookup = new Dictionary<Type, Func<Dictionary<Type, ICommandEvaluatorResolver>, ICommandEvaluator>>(evaluatorCount);
            HasMetricsTracker = new Dictionary<Type, Guid>(metricsTrackerCount);
            HasProgressRecorder = new HashSet<Type>(progressRecorderCount);
        }

        public CommandEvaluatorTypes Build() =>
            new (this);
    }

    /// <summary>
    /// For example, a handler of type Handler&lt;Foo&gt; becomes Handler&lt;&gt;, so registrations
    /// must use the open generic type; non-generic types pass through unchanged.
    /// </summary>
    private static Type getTypeOrUnboundType(Type attributeType) =>
        attributeType.IsGenericType
            ? attributeType.GetGenericTypeDefinition()
            : attributeType;

    public bool TryGetEvaluatorFunc<TCommand>(
        ICommandHandlerBase<TCommand, ICommandContext> handler,
        [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out Func<Dictionary<Type, ICommandEvaluatorResolver>, ICommandEvaluator>? funcEvaluator)
    {
        var handlerType = getTypeOrUnboundType(handler.GetType());
        return EvaluatorLookup.TryGetValue(handlerType, out funcEvaluator);
    }

    public bool TryGetMetricsTracker<TCommand>(
        ICommandHandler<TCommand, ICommandContext> handler,
        [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out Guid actionId)
    {
        // Follows Inner through any chain of decorators to the innermost non-decorator handler, so
        // Logging(Retry(Import)) is looked up as Import.
        ICommandHandlerBase<TCommand, ICommandContext> actualHandler = handler;
        while (actualHandler is ICommandHandlerDecorator<TCommand, ICommandContext> decorator)
        {
            actualHandler = decorator.Inner;
        }

        var handlerType = getTypeOrUnboundType(actualHandler.GetType());
        return HasMetricsTracker.TryGetValue(handlerType, out actionId);
    }

    public bool TryGetProgressRecorder<TCommand>(
        ICommandHandler<TCommand, ICommandContext> handler)
    {
        ICommandHandlerBase<TCommand, ICommandContext> actualHandler = handler;
        while (actualHandler is ICommandHandlerDecorator<TCommand, ICommandContext> decorator)
        {
            actualHandler = decorator.Inner;
        }

        var handlerType = getTypeOrUnboundType(actualHandler.GetType());
        // Plain membership test; unlike metrics tracking, no value is attached to the type.
        return HasProgressRecorder.Contains(handlerType);
    }
}
