/*
 * Carries a calculated value condition of type T and the key of the modifier it belongs to. The
 * condition must be non-null; the key is stored unchecked.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Calculation;
using System;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class ChangeCalculatedValueConditionHistoryCommand<T>
    {
        public ChangeCalculatedValueConditionHistoryCommand(
            CalculatedValueCondition<T> condition, ModifierKey modifierKey)
        {
            Condition = condition ?? throw new ArgumentNullException(nameof(condition));
            ModifierKey = modifierKey;
        }

        public CalculatedValueCondition<T> Condition { get; }

        public ModifierKey ModifierKey { get; }
    }
}
