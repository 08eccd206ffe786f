/*
 * Creates and caches evaluators that test the selected page object count against a comparison.
 * Each distinct predicate gets one evaluator, built on the quantifier's shared count stream.
 */
using System.Collections.Immutable;
using System.Reactive.Linq;

namespace Dratanor.Oak.Core.Evaluators;

public sealed class SelectedPageObjectQuantityEvaluatorFactory : ISelectedPageObjectQuantityEvaluatorFactory
{
    private readonly IPageObjectSelectionQuantifier _pageObjectSelectionQuantifier;

    /// <summary>
    /// The cache is keyed by predicate value equality. Equal quantifier and value pairs therefore
    /// share one evaluator.
    /// </summary>
    private ImmutableDictionary<QuantificationPredicate, ISelectedPageObjectQuantityEvaluator> _quantificationPredicates =
        [];

    public SelectedPageObjectQuantityEvaluatorFactory(
        IPageObjectSelectionQuantifier pageObjectSelectionQuantifier
    )
        => _pageObjectSelectionQuantifier = pageObjectSelectionQuantifier;

    /// <summary>
    /// A cache hit returns the stored evaluator. Otherwise a new evaluator is built and added
    /// before it is returned.
    /// </summary>
    private ISelectedPageObjectQuantityEvaluator Create(QuantificationPredicate quantificationPredicate)
    {
        if (_quantificationPredicates.TryGetValue(quantificationPredicate, out var result))
            return result;

        // The count stream is mapped through the predicate, and DistinctUntilChanged passes on
        // only flips. For example, with GreaterThanOrEqual 2, the counts 0, 1, 2, 3 give false and
        // then true.
        result = new SelectedPageObjectQuantifierEvaluator(
            _pageObjectSelectionQuantifier.SelectionCount.Select(x => quantificationPredicate.Evaluate(x))
                .DistinctUntilChanged(),
            quantificationPredicate.Quantifier,
            quantificationPredicate.Value
        );

        _quantificationPredicates = _quantificationPredicates.Add(quantificationPredicate, result);

        return result;
    }

    /// <summary>
    /// Wraps the arguments in a QuantificationPredicate so the private overload can use it as the
    /// cache key.
    /// </summary>
    public ISelectedPageObjectQuantityEvaluator Create(Quantifier quantifier, int value)
        => Create(new QuantificationPredicate(quantifier, value));

    /// <summary>
    /// Holds the prepared boolean stream together with the quantifier and threshold it was built
    /// from.
    /// </summary>
    private sealed class SelectedPageObjectQuantifierEvaluator : ISelectedPageObjectQuantityEvaluator
    {
        public SelectedPageObjectQuantifierEvaluator(
            IObservable<bool> canExecute,
            Quantifier        quantifier,
            int               value
        )
        {
            CanExecute = canExecute;
            Quantifier = quantifier;
            Value      = value;
        }

        public IObservable<bool> CanExecute { get; }
        public Quantifier        Quantifier { get; }
        public int               Value      { get; }
    }
}
