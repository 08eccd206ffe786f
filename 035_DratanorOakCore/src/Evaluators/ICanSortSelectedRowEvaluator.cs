namespace Dratanor.Oak.Core.Evaluators;

public interface ICanSortSelectedRowEvaluator : ICommandEvaluator
{
}
