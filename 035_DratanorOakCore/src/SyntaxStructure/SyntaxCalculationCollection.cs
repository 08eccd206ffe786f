/*
 * Registers global syntax calculations with a node selector and hands out per-tree result
 * collections that evaluate them lazily. Registration is immutable: each SetCalculation returns a
 * new collection, and the original is unchanged. Resolve binds the registry to one tree and
 * ambient context. It returns a ResultCollection, which runs a global calculation over the
 * selector-accepted paths on first request and caches non-null results. Local calculations are
 * evaluated at a given path each time, and they receive the result collection so they can request
 * global results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.SyntaxStructure;

public class SyntaxCalculationCollection : ISyntaxCalculationCollection
{
    /// <summary>
    /// Shared starting point; since the collection is immutable, registering on it never alters it.
    /// </summary>
    public static readonly SyntaxCalculationCollection Empty = new();
    private readonly ImmutableDictionary<ISyntaxCalculation, Container> _calculations;

    private SyntaxCalculationCollection(ImmutableDictionary<ISyntaxCalculation, Container> calculations)
    {
        _calculations = calculations ?? throw new ArgumentNullException(nameof(calculations));
    }

    public SyntaxCalculationCollection()
    {
        _calculations = ImmutableDictionary<ISyntaxCalculation, Container>.Empty;
    }

    /// <summary>
    /// Each call creates a fresh cache, so results from one tree or context never leak into
    /// another.
    /// </summary>
    public ISyntaxCalculationResultCollection Resolve(ISyntaxTree tree, ISyntaxAmbientContext ambientContext)
    {
        return new ResultCollection(_calculations, tree, ambientContext)!;
    }

    public ISyntaxCalculationCollection SetCalculation<TResult>(ISyntaxGlobalCalculation<TResult> calculation, ISyntaxNodeSelector selector)
    {
        if (calculation is null)
        {
            throw new ArgumentNullException(nameof(calculation));
        }

        // Duplicates are rejected even when the selector differs, so each calculation maps to
        // exactly one selector.
        if (_calculations.ContainsKey(calculation))
        {
            throw new InvalidOperationException("A calculation can only be registered once");
        }

        return new SyntaxCalculationCollection(_calculations.Add(calculation, new Container(calculation, selector)));
    }

    /// <summary>
    /// Pairs a calculation with the selector that picks the nodes it runs over; both must be
    /// non-null.
    /// </summary>
    private class Container
    {
        public Container(ISyntaxCalculation calculation, ISyntaxNodeSelector selector)
        {
            Calculation = calculation ?? throw new ArgumentNullException(nameof(calculation));
            Selector = selector ?? throw new ArgumentNullException(nameof(selector));
        }

        public ISyntaxCalculation Calculation { get; }

        public ISyntaxNodeSelector Selector { get; }
    }

    private class ResultCollection : ISyntaxCalculationResultCollection
    {
        private readonly ISyntaxAmbientContext _ambientContext;
        private readonly ImmutableDictionary<ISyntaxCalculation, Container> _calculations;
        /// <summary>
        /// Keyed by calculation only, so the result computed with the first property resolver is
        /// reused for later requests with a different resolver.
        /// </summary>
        private readonly Dictionary<ISyntaxCalculation, object> _resultCache = new();
        private readonly ISyntaxTree _tree;

        public ResultCollection(
            ImmutableDictionary<ISyntaxCalculation, Container> calculations,
            ISyntaxTree tree,
            ISyntaxAmbientContext ambientContext)
        {
            _calculations = calculations ?? throw new ArgumentNullException(nameof(calculations));
            _tree = tree ?? throw new ArgumentNullException(nameof(tree));
            _ambientContext = ambientContext ?? throw new ArgumentNullException(nameof(ambientContext));
        }

        /// <summary>
        /// Walks the whole tree on every call and keeps the paths the selector accepts. It neither
        /// caches nor consults the registry, so it uses whatever selector is passed in.
        /// </summary>
        public TResult Calculate<TResult>(ISyntaxGlobalCalculation<TResult> calculation, ISyntaxNodeSelector selector, ISyntaxPropertyResolver propertyResolver)
        {
            ImmutableArray<ISyntaxNodePath> paths = _tree
                .FlattenToPaths()
                .Where(x => selector.Accepts(x, _ambientContext, propertyResolver))
                .ToImmutableArray();

            return calculation.Calculate(paths, _ambientContext);
        }

        public TResult? GetCalculation<TResult>(ISyntaxGlobalCalculation<TResult> calculation, ISyntaxPropertyResolver propertyResolver)
        {
            if (_resultCache.TryGetValue(calculation, out object? result))
            {
                return (TResult?)result;
            }

            // A calculation that was never registered with SetCalculation cannot be evaluated here
            // and throws.
            if (!_calculations.TryGetValue(calculation, out Container? container))
            {
                throw new InvalidOperationException("Failed to find calculation");
            }

            // Uses the selector stored at registration, not one supplied by the caller.
            TResult? calculationResult = Calculate(calculation, container.Selector, propertyResolver);

            // A null result is not cached, so it is recomputed by flattening and filtering the
            // tree on every request.
            if (calculationResult is not null)
            {
                _resultCache.Add(calculation, calculationResult);
            }

            return calculationResult;
        }

        /// <summary>
        /// Not cached. Passing this lets a local calculation request global results, which are then
        /// cached.
        /// </summary>
        public TResult? GetCalculation<TResult>(ISyntaxLocalCalculation<TResult> calculation, ISyntaxNodePath path, ISyntaxPropertyResolver propertyResolver)
        {
            return calculation.Calculate(path, _ambientContext, this, propertyResolver);
        }
    }
}
