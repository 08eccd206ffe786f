/*
 * Class attribute, at most one per class and inherited by subclasses, that names
 * ICanSortSelectedChartByCategoryEvaluator; Resolve hands back the given evaluator itself as an
 * ICommandEvaluator.
 */
using Dratanor.Oak.Core.Evaluation;
using Dratanor.Oak.Core.Evaluators;

namespace Dratanor.Oak.Core.Behavior;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
public sealed class CanSortSelectedChartByCategoryAttribute
    : EvaluatorAttribute, IEvaluatorAttribute<
        CanSortSelectedChartByCategoryAttribute, ICanSortSelectedChartByCategoryEvaluator>
{
    public Dratanor.Oak.Core.Evaluators.ICommandEvaluator Resolve(
        ICanSortSelectedChartByCategoryEvaluator factory)
        => factory;
}
