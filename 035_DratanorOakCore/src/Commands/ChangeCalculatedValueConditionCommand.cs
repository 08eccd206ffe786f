using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Calculation;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Condition - optional value comparator - i.e. a calculation result like bool or int
/// </summary>
public sealed class ChangeCalculatedValueConditionCommand<T>
{
    /// <summary>
    /// The condition is stored as given and targets the modifier identified by modifierKey.
    /// </summary>
    public ChangeCalculatedValueConditionCommand(CalculatedValueCondition<T> condition, ModifierKey modifierKey)
    {
        Condition = condition;
        ModifierKey = modifierKey;
    }

    public CalculatedValueCondition<T> Condition { get; }
    public ModifierKey ModifierKey { get; }
}
