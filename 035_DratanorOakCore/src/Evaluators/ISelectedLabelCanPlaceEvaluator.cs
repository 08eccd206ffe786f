namespace Dratanor.Oak.Core.Evaluators;

public interface ISelectedLabelCanPlaceEvaluator : ICommandEvaluator
{
}
