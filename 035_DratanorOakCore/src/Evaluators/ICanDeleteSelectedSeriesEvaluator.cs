namespace Dratanor.Oak.Core.Evaluators;

public interface ICanDeleteSelectedSeriesEvaluator : ICommandEvaluator
{
}
