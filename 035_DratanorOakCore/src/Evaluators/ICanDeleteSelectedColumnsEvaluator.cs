namespace Dratanor.Oak.Core.Evaluators;

public interface ICanDeleteSelectedColumnsEvaluator : ICommandEvaluator
{
}
