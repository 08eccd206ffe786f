/*
 * Describes which agenda chapters a style customization applies to: one flag for active chapters,
 * one for inactive chapters, and a list of chapter keys where an empty list means no key filter.
 * GetSelector hands these three values to an AgendaChapterStateSelector. IsSubsetOf checks whether
 * every chapter this target can reach is also reachable by another chapter target. The nested
 * Serializer writes the two flags and the key list under indices 0, 1 and 2.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Agenda;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class AgendaChapterCustomizationTarget : IStaticCustomizationTarget, IEquatable<IStaticCustomizationTarget>
{
    // -------------------------------------------------------------------------------------------------------------
    public sealed class Serializer : CompositeSerializer<AgendaChapterCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<bool>(0, nameof(IncludeActive));
            RegisterMember<bool>(1, nameof(IncludeInactive));
            RegisterMember<ImmutableArray<AgendaStructureChapterKey>>(2, nameof(TargetedKeys));
        }
    }

    /// <summary>
    /// The presets share the empty key list, so they differ only in their flags; All sets both
    /// flags, so every chapter target counts as a subset of it.
    /// </summary>
    public static AgendaChapterCustomizationTarget Active = new(true, false, ImmutableArray<AgendaStructureChapterKey>.Empty);
    public static AgendaChapterCustomizationTarget AllInactive = new(false, true, ImmutableArray<AgendaStructureChapterKey>.Empty);

    public static AgendaChapterCustomizationTarget All = new(true, true, ImmutableArray<AgendaStructureChapterKey>.Empty);

    /// <summary>
    /// Both flags are set, so the single key is the only thing that narrows the match.
    /// </summary>
    public static AgendaChapterCustomizationTarget Chapter(AgendaStructureChapterKey key) =>
        new(true, true, ImmutableArray.Create(key));

    public static AgendaChapterCustomizationTarget Inactive(params ImmutableArray<AgendaStructureChapterKey> keys) =>
        new(false, true, keys);

    public AgendaChapterCustomizationTarget(bool includeActive, bool includeInactive, ImmutableArray<AgendaStructureChapterKey> targetedKeys)
    {
        IncludeActive = includeActive;
        IncludeInactive = includeInactive;
        TargetedKeys = targetedKeys;
    }

    public bool IncludeActive { get; }
    public bool IncludeInactive { get; }

    public ImmutableArray<AgendaStructureChapterKey> TargetedKeys { get; }

    /// <summary>
    /// SequenceEqual compares keys in order, so keys [A, B] and [B, A] make unequal targets.
    /// </summary>
    public bool Equals(AgendaChapterCustomizationTarget other)
    {
        return IncludeActive == other.IncludeActive
               && IncludeInactive == other.IncludeInactive
               && TargetedKeys.SequenceEqual(other.TargetedKeys);
    }

    public bool Equals(IStaticCustomizationTarget other)
    {
        return other is AgendaChapterCustomizationTarget t && Equals(t);
    }

    public override bool Equals(object? other)
    {
        return other is AgendaChapterCustomizationTarget t && Equals(t);
    }

    /// <summary>
    /// Every instance returns this constant, so hash-based collections rely on Equals alone to tell
    /// chapter targets apart.
    /// </summary>
    public override int GetHashCode()
    {
        return 20172;
    }

    public ISyntaxNodeSelector GetSelector()
    {
        return new AgendaChapterStateSelector(IncludeActive, IncludeInactive, TargetedKeys);
    }

    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        if (target is not AgendaChapterCustomizationTarget t)
        {
            return false;
        }

        // Each flag set here must also be set on the other target: Active lies within All, but All
        // does not lie within Active.
        if (IncludeActive && !t.IncludeActive || IncludeInactive && !t.IncludeInactive)
        {
            return false;
        }

        // An empty key list on the other target accepts any key, so only a key-filtered target
        // needs the checks below.
        if (!t.TargetedKeys.IsEmpty)
        {
            if (TargetedKeys.IsEmpty)
            {
                // An unfiltered target reaches chapters of any key, which a key-filtered target
                // cannot cover.
                return false;
            }

            // Every key here must appear in the other list: keys [A] fit within [A, B], while [A,
            // C] do not.
            if (!TargetedKeys.All(x => t.TargetedKeys.Contains(x)))
            {
                return false;
            }
        }

        return true;
    }
}
