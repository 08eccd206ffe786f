/*
 * Replaces one condition, matched by key, in the calculated value of each visited modifier whose
 * key equals the given modifier key. It extends the project visitor and overrides only modifier
 * visits. Calling the base afterwards still visits the modifier's filters, plot definition and
 * group children, so matching modifiers nested in groups are reached too.
 */
using System;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Calculation;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Behavior.Processes
{
    public sealed class ChangeCalculatedValueConditionProcess<T> : ProjectVisitorProcess
    {
        private readonly CalculatedValueCondition<T> _condition;
        private readonly ModifierKey _modifierKey;

        public ChangeCalculatedValueConditionProcess(
            CalculatedValueCondition<T> condition,
            ModifierKey modifierKey)
        {
            _condition = condition ?? throw new ArgumentNullException(nameof(condition));
            _modifierKey = modifierKey;
        }

        protected override IModifier VisitModifier(IModifier modifier)
        {
            if (modifier.ModifierCore.Key == _modifierKey)
            {
                // Modifiers that do not produce a calculated value of T go on to the base visit
                // unchanged.
                if (modifier is ICalculatedValueProducer<T> valueProducer)
                {
                    var conditions = valueProducer.CalculatedValue.Conditions;
                    foreach (var condition in valueProducer.CalculatedValue.Conditions)
                    {
                        // Only the first condition with the matching key is replaced. If none
                        // matches, the conditions stay as they were, but the modifier is still
                        // rebuilt with them.
                        if (condition.Key == _condition.Key)
                        {
                            conditions = conditions.Replace(condition, _condition);
                            break;
                        }
                    }

                    modifier = valueProducer.WithCalculatedValue(valueProducer.CalculatedValue.WithConditions(conditions));
                }
            }

            return base.VisitModifier(modifier);
        }
    }
}
