namespace Dratanor.Oak.Core.Evaluators;

public interface ISelectedCategoryAxisCanResetEvaluator : ICommandEvaluator
{
}
