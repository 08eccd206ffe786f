/*
 * Pairs a comparison kind with a threshold and tests counts against it. Record equality lets it
 * serve as a cache key.
 */
namespace Dratanor.Oak.Core.Evaluators;

public sealed record QuantificationPredicate(Quantifier Quantifier, int Value)
{
    /// <summary>
    /// The tested count is on the left side. For example, GreaterThan 1 gives true for 2 and false
    /// for 1. Any other Quantifier gives false.
    /// </summary>
    public bool Evaluate(int value) => Quantifier switch
    {
        Quantifier.GreaterThan        => value > Value,
        Quantifier.GreaterThanOrEqual => value >= Value,
        Quantifier.Equal              => value == Value,
        Quantifier.LessThanOrEqual    => value <= Value,
        Quantifier.LessThan           => value < Value,
        _                             => false
    };
}
