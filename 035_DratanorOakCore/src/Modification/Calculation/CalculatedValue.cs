/*
 * Holds an ordered, immutable list of conditions, each pairing a value with criteria on node data.
 * Two factories give either no conditions or a single catch-all condition. Because instances never
 * change, edits go through WithConditions, which builds a fresh object. Data equality walks both
 * lists in step.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Calculation;

/// <summary>
/// A value picked per node by conditions on its data: the conditions are tried in order.
/// </summary>
public sealed class CalculatedValue<TValue> : IDataEquatable<CalculatedValue<TValue>>
{
    public CalculatedValue(ImmutableArray<CalculatedValueCondition<TValue>> conditions)
    {
        // A default ImmutableArray would throw on Length and Zip, so it is swapped for Empty here,
        // and Conditions is never default afterwards.
        Conditions = conditions.IsDefault ? ImmutableArray<CalculatedValueCondition<TValue>>.Empty : conditions;
    }

    public static CalculatedValue<TValue> Create() => new(ImmutableArray<CalculatedValueCondition<TValue>>.Empty);

    /// <summary>
    /// The same value for every node: one condition, which every node meets.
    /// </summary>
    public static CalculatedValue<TValue> Create(TValue value) =>
        new([CalculatedValueCondition<TValue>.Create(Modifiers.CalculatedValueConditionKey.CreateUnique(), value, CalculatedValueCriteriaEverything.Instance)]);

    public ImmutableArray<CalculatedValueCondition<TValue>> Conditions { get; }

    public bool IsDataEqual(CalculatedValue<TValue>? other)
    {
        if (ReferenceEquals(this, other)) return true;
        // Order counts: [A, B] and [B, A] are not data-equal even though they hold the same
        // conditions.
        return other is not null
            && Conditions.Length == other.Conditions.Length
            && Conditions.Zip(other.Conditions).All(static p => p.First.IsDataEqual(p.Second));
    }

    public CalculatedValue<TValue> WithConditions(ImmutableArray<CalculatedValueCondition<TValue>> conditions) => new(conditions);

    public sealed class Serializer : CompositeSerializer<CalculatedValue<TValue>>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<ImmutableArray<CalculatedValueCondition<TValue>>>(0, nameof(Conditions));
        }
    }
}
