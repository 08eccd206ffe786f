namespace Dratanor.Oak.Core.Evaluators;

public interface ICanPasteCellDataEvaluator : ICommandEvaluator
{
}
