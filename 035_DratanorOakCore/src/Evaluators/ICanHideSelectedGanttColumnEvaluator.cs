namespace Dratanor.Oak.Core.Evaluators;

public interface ICanHideSelectedGanttColumnEvaluator : ICommandEvaluator
{
}
