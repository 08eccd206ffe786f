namespace Dratanor.Oak.Core.Evaluators;

public interface ICanPasteModifiersEvaluator : ICommandEvaluator
{
}
