/*
 * Holds an ordered, immutable list of sorting rules. It supplies data equality over those rules
 * and a serializer that stores the list as its only member. Changes produce new instances instead
 * of altering this one.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Tables;

public sealed class SortingDefinition : IDataEquatable<SortingDefinition>
{
    private readonly ImmutableList<SortingDefinitionRule> _rules;

    public SortingDefinition(ImmutableList<SortingDefinitionRule> rules)
    {
        // A null list is refused at once; an empty list is accepted.
        _rules = rules ?? throw new ArgumentNullException(nameof(rules));
    }

    //=== [Properties] ========================================================

    public ImmutableList<SortingDefinitionRule> Rules => _rules;

    //=== [Implementation of Interface] =======================================

    public bool IsDataEqual(SortingDefinition? other)
    {
        // The reference check skips the rule comparison when an instance is compared with itself.
        if (ReferenceEquals(this, other)) return true;

        if (other == null) return false;


        // Compares the two rule lists with IsSequenceDataEqual, which works on the rules
        // themselves, not on the list references.
        return other._rules.IsSequenceDataEqual(_rules);
    }

    //=== [Functions] ==========================================================

    public SortingDefinition WithRules(ImmutableList<SortingDefinitionRule> rules)
    {
        // Returns a new definition holding the given list and leaves this one unchanged, so the
        // null check applies to the new list too.
        return new SortingDefinition(rules);
    }


    //=== [Serialization] =====================================================

    public sealed class Serializer : CompositeSerializer<SortingDefinition>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // The rule list is stored under member index 0 by the name of its private field.
            RegisterMember<ImmutableList<SortingDefinitionRule>>(0, nameof(SortingDefinition._rules));
        }
    }
}
