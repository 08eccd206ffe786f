namespace Dratanor.Oak.Core.Evaluators;

public interface IDocumentIsEditableEvaluator : ICommandEvaluator
{
}
