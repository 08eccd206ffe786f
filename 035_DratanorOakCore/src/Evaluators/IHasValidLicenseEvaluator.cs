namespace Dratanor.Oak.Core.Evaluators;

public interface IHasValidLicenseEvaluator : ICommandEvaluator
{
}
