namespace Dratanor.Oak.Core.Evaluators;

public interface ICanSortSelectedColumnEvaluator : ICommandEvaluator
{
}
