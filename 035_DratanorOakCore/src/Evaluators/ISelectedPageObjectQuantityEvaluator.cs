namespace Dratanor.Oak.Core.Evaluators;

public interface ISelectedPageObjectQuantityEvaluator : ICommandEvaluator
{
    Quantifier Quantifier { get; }

    int Value { get; }
}
