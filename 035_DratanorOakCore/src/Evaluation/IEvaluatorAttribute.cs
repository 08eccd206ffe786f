using Dratanor.Oak.Core.Evaluators;

namespace Dratanor.Oak.Core.Evaluation;

/// <summary>
/// An evaluator attribute that builds its evaluator from the injected factory.
/// </summary>
public interface IEvaluatorAttribute<TAttribute, TFactory>
    where TAttribute : EvaluatorAttribute
{
    ICommandEvaluator Resolve(TFactory factory);
}
