namespace Dratanor.Oak.Core.Evaluators;

public interface ISelectedPageObjectQuantityEvaluatorFactory
{
    ISelectedPageObjectQuantityEvaluator Create(Quantifier quantifier, int value);
}
