namespace Dratanor.Oak.Core.Evaluators;

public interface ICanResetSortedSelectedChartEvaluator : ICommandEvaluator
{
}
