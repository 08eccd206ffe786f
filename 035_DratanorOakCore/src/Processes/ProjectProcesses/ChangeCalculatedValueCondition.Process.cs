/*
 * Replaces one condition, matched by key, inside the calculated value of the modifier whose core
 * key equals the given key. Resolve visits each modifier that produces a calculated value of T and
 * rebuilds only the matching one; all other modifiers are returned as they were.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Calculation;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modules;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.ProjectProcesses;

public sealed class ChangeCalculatedValueConditionProcess<T> : IProcess<Project,Project>
{
    private readonly CalculatedValueCondition<T> _condition;
    private readonly ModifierKey _modifierKey;

    public ChangeCalculatedValueConditionProcess(
        CalculatedValueCondition<T> condition,
        ModifierKey modifierKey)
    {
        _condition = condition;
        _modifierKey = modifierKey;
    }

    public Project Resolve(Project input)
    {
        return input.VisitModifier<ICalculatedValueProducer<T>>(
            x =>
            {
                // Modifiers with another key pass through unchanged.
                if(x.ModifierCore.Key != _modifierKey)
                {
                    return x;
                }

                var conditions = x.CalculatedValue.Conditions;
                
                // Iterates the original conditions while the local copy is reassigned, and stops
                // after the first key match, so at most one condition is replaced.
                foreach(var oldCondition in x.CalculatedValue.Conditions)
                {
                    if(oldCondition.Key == _condition.Key)
                    {
                        conditions = conditions.Replace(oldCondition, _condition);
                        break;
                    }
                }

                // With no matching condition, the calculated value is still rebuilt from the
                // unchanged list.
                return x.WithCalculatedValue(
                    x.CalculatedValue.WithConditions(conditions)
                );
            }
        );
    }
}
