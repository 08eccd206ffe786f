namespace Dratanor.Oak.Core.Evaluators;

public interface IHasActivePageEvaluator : ICommandEvaluator
{
}
