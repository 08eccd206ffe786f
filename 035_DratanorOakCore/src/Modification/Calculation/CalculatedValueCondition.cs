/*
 * Binds a key and a value to criteria on node data. GetSelector hands the criteria a data-pointer
 * constraint and returns the selector that finds the matching nodes. Conditions are immutable, and
 * WithValue swaps only the value while keeping the key and the criteria.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Calculation;

/// <summary>
/// One condition of a calculated value: the nodes whose data meet the criteria get the value.
/// </summary>
public sealed class CalculatedValueCondition<TValue> : IDataEquatable<CalculatedValueCondition<TValue>>
{
    private CalculatedValueCondition(CalculatedValueConditionKey key, TValue value, ICalculatedValueCriteria criteria)
    {
        Key = key;
        Value = value;
        // Criteria must not be null, since GetSelector and IsDataEqual call into it; key and value
        // are stored as given.
        Criteria = criteria ?? throw new ArgumentNullException(nameof(criteria));
    }

    public static CalculatedValueCondition<TValue> Create(CalculatedValueConditionKey key, TValue value, ICalculatedValueCriteria criteria) =>
        new(key, value, criteria);

    public ICalculatedValueCriteria Criteria { get; }

    public CalculatedValueConditionKey Key { get; }

    public TValue Value { get; }

    /// <summary>
    /// The nodes whose data, read within the constraint, meet the criteria.
    /// </summary>
    public ISyntaxNodeSelector GetSelector(DataPointerConstraint constraint) => Criteria.GetSelector(constraint);

    public bool IsDataEqual(CalculatedValueCondition<TValue>? other)
    {
        if (ReferenceEquals(this, other)) return true;
        // Key is compared first, then the criteria by data, then the value through
        // ModableValue.IsValueDataEqual, which uses data equality when the value type supports it.
        return other is not null
            && Key.Equals(other.Key)
            && Criteria.IsDataEqual(other.Criteria)
            && ModableValue.IsValueDataEqual(Value, other.Value);
    }

    /// <summary>
    /// The key is kept, so the edited condition still matches the original by key.
    /// </summary>
    public CalculatedValueCondition<TValue> WithValue(TValue value) => new(Key, value, Criteria);

    public sealed class Serializer : CompositeSerializer<CalculatedValueCondition<TValue>>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<CalculatedValueConditionKey>(0, nameof(Key));
            RegisterMember<TValue>(1, nameof(Value));
            RegisterMember<ICalculatedValueCriteria>(2, nameof(Criteria));
        }
    }
}
