/*
 * Targets the text within the Gantt rows for one structure key. The key drives equality, the hash
 * and the selector, which wraps a rows selector for a one-key set in TextWithinSelector. The
 * nested Serializer stores the key.
 */
namespace Dratanor.Oak.Core.Modification.Styling;

using System.Collections.Immutable;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;

public sealed class TextWithinGanttActivityCustomizationTarget(StructureDimensionKey key) : IStaticCustomizationTarget
{
    public StructureDimensionKey Key { get; } = key;

    public bool Equals(IStaticCustomizationTarget? other)
    {
        if (ReferenceEquals(other, this)) return true;
        if (other == null) return false;
        if (other is not TextWithinGanttActivityCustomizationTarget twgact) return false;
        // Only the same class with an equal key (compared with ==) is equal.
        return twgact.Key == Key;
    }

    public override bool Equals(object? obj)
    {
        if (ReferenceEquals(obj, this)) return true;
        if (obj == null) return false;
        if (obj is not IStaticCustomizationTarget casted) return false;
        return Equals(casted);
    }

    public override int GetHashCode() => 1971276991 + Key.GetHashCode();

    /// <summary>
    /// ImmutableHashSet.Create builds a set holding just this key, so RowsSelector is given exactly
    /// one row key.
    /// </summary>
    public ISyntaxNodeSelector GetSelector() =>
        new TextWithinSelector(
            RowsSelector.Create(ImmutableHashSet.Create(Key)));

    /// <summary>
    /// No broader target is accepted, so only another target of this class with the same key covers
    /// this one.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target) => target is TextWithinGanttActivityCustomizationTarget twgac && twgac.Key == Key;
    public sealed class Serializer : CompositeSerializer<TextWithinGanttActivityCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<StructureDimensionKey>(0, "Key");
        }
    }
}
