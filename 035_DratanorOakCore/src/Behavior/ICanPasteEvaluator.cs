using Dratanor.Oak.Core.Evaluators;

namespace Dratanor.Oak.Core.Behavior;

public interface ICanPasteEvaluator : ICommandEvaluator
{
}
