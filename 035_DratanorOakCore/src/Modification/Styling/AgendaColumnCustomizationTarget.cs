/*
 * Targets agenda columns by a list of column keys, where an empty list stands for every column.
 * GetSelector passes the keys to an AgendaColumnSelector. IsSubsetOf places a target inside
 * another column target when its keys fit within that target's keys.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Agenda;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class AgendaColumnCustomizationTarget : IStaticCustomizationTarget, IEquatable<IStaticCustomizationTarget>
{
    // -------------------------------------------------------------------------------------------------------------
    public sealed class Serializer : CompositeSerializer<AgendaColumnCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<ImmutableArray<AgendaStructureColumnKey>>(0, nameof(TargetedKeys));
        }
    }

    /// <summary>
    /// The empty key list makes this the all-columns target, which contains every other column
    /// target.
    /// </summary>
    public static AgendaColumnCustomizationTarget All = new(ImmutableArray<AgendaStructureColumnKey>.Empty);

    public static AgendaColumnCustomizationTarget Column(AgendaStructureColumnKey key) =>
        new(ImmutableArray.Create(key));

    public AgendaColumnCustomizationTarget(ImmutableArray<AgendaStructureColumnKey> targetedKeys)
    {
        TargetedKeys = targetedKeys;
    }

    public ImmutableArray<AgendaStructureColumnKey> TargetedKeys { get; }

    public bool Equals(AgendaColumnCustomizationTarget other)
    {
        // Keys are compared in order, so [A, B] and [B, A] are not equal.
        return TargetedKeys.SequenceEqual(other.TargetedKeys);
    }

    public bool Equals(IStaticCustomizationTarget other)
    {
        return other is AgendaColumnCustomizationTarget t && Equals(t);
    }

    public override bool Equals(object? other)
    {
        return other is AgendaColumnCustomizationTarget t && Equals(t);
    }

    public override int GetHashCode()
    {
        // Every instance shares this constant, so Equals alone separates them.
        return 3212372;
    }

    public ISyntaxNodeSelector GetSelector()
    {
        return new AgendaColumnSelector(TargetedKeys);
    }

    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        if (target is not AgendaColumnCustomizationTarget t)
        {
            return false;
        }

        // An all-columns target contains every column target, including another all-columns
        // target.
        if (t.TargetedKeys.IsEmpty)
        {
            return true;
        }

        // The all-columns target is not a subset of a target that lists specific columns.
        if (TargetedKeys.IsEmpty)
        {
            return false;
        }

        // For example, keys [A] checked against [A, B] give true, while [A, C] give false because
        // C is missing.
        return TargetedKeys.All(x => t.TargetedKeys.Contains(x));
    }
}
