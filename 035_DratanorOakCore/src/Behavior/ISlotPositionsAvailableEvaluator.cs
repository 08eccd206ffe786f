/*
 * Adds no members to ICommandEvaluator; it only gives this evaluator its own type.
 */
using Dratanor.Oak.Core.Evaluators;

namespace Dratanor.Oak.Core.Behavior;

public interface ISlotPositionsAvailableEvaluator : Dratanor.Oak.Core.Evaluators.ICommandEvaluator
{
}
