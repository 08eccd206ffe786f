namespace Dratanor.Oak.Core.Evaluators;

public interface ICanUnhideSelectedRowsEvaluator : ICommandEvaluator
{
}
