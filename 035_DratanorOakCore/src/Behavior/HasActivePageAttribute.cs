/*
 * Class attribute, one per class and inherited, that names IHasActivePageEvaluator; Resolve hands
 * back the given evaluator itself as an ICommandEvaluator.
 */
using Dratanor.Oak.Core.Evaluation;
using Dratanor.Oak.Core.Evaluators;

namespace Dratanor.Oak.Core.Behavior;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
public sealed class HasActivePageAttribute
    : EvaluatorAttribute, IEvaluatorAttribute<
        HasActivePageAttribute, IHasActivePageEvaluator>
{
    public Dratanor.Oak.Core.Evaluators.ICommandEvaluator Resolve(
        IHasActivePageEvaluator factory)
        => factory;
}
