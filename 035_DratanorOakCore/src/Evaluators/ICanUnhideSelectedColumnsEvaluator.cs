namespace Dratanor.Oak.Core.Evaluators;

public interface ICanUnhideSelectedColumnsEvaluator : ICommandEvaluator
{
}
