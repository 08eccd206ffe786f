namespace Dratanor.Oak.Core.Evaluators;

public interface ISelectedValueAxisCanResetScaleEvaluator : ICommandEvaluator
{
}
