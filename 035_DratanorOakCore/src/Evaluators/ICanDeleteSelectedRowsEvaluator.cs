namespace Dratanor.Oak.Core.Evaluators;

public interface ICanDeleteSelectedRowsEvaluator : ICommandEvaluator
{
}
