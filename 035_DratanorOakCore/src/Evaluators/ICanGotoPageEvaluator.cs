namespace Dratanor.Oak.Core.Evaluators;

public interface ICanGotoPageEvaluator : ICommandEvaluator
{
}
