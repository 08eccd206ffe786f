namespace Dratanor.Oak.Core.Evaluators;

public interface IChartObjectSelectionCanResetAllSeriesEvaluator : ICommandEvaluator
{
}
