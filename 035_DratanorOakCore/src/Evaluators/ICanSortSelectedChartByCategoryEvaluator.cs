namespace Dratanor.Oak.Core.Evaluators;

public interface ICanSortSelectedChartByCategoryEvaluator : ICommandEvaluator
{
}
