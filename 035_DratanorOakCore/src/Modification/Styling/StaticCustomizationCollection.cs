/*
 * Keeps an immutable, ordered stack of target-value customizations, with the oldest entry first
 * and the most recent last, and turns it into selector-value pairs. Push drops each earlier entry
 * whose target is a subset of the new target before appending, so a later, broader customization
 * replaces the narrower ones it covers. InsertBehind adds an entry at the oldest end and removes
 * nothing. GetWithExcludeSelectors walks the stack from newest to oldest and narrows each selector
 * so that older entries match only nodes that no newer entry claims.
 */
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using Dratanor.Foundation;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;

namespace Dratanor.Oak.Core.Modification.Styling;

/// <summary>
/// Result of GetWithExcludeSelectors: a selector that is already narrowed, paired with the value to
/// apply.
/// </summary>
public class SelectorCustomization<TValue>(ISyntaxNodeSelector selector, TValue value)
{
	public ISyntaxNodeSelector Selector => selector;
	public TValue Value => value;
}

public static class StaticCustomizationStack
{
	public static StaticCustomizationStack<TValue> Create<
		[DynamicallyAccessedMembers(
			DynamicallyAccessedMemberTypes.PublicConstructors
			| DynamicallyAccessedMemberTypes.PublicFields
			| DynamicallyAccessedMemberTypes.NonPublicFields
			| DynamicallyAccessedMemberTypes.PublicProperties
			| DynamicallyAccessedMemberTypes.NonPublicProperties)]
		TValue>(params ImmutableArray<StaticCustomization<TValue>> customizations)
		=> new(customizations);
}
public class StaticCustomizationStack<
	[DynamicallyAccessedMembers(
		DynamicallyAccessedMemberTypes.PublicConstructors
		| DynamicallyAccessedMemberTypes.PublicFields
		| DynamicallyAccessedMemberTypes.NonPublicFields
		| DynamicallyAccessedMemberTypes.PublicProperties
		| DynamicallyAccessedMemberTypes.NonPublicProperties)]
	TValue>(ImmutableArray<StaticCustomization<TValue>> customizations)
	: IEquatable<StaticCustomizationStack<TValue>>
{
	/// <summary>
	/// Builds a new empty stack on each access.
	/// </summary>
	public static StaticCustomizationStack<TValue> Empty => new([]);

	public ImmutableArray<StaticCustomization<TValue>> Customizations { get; } = customizations;

    public bool Equals(StaticCustomizationStack<TValue>? other)
	{
		if (other is null) return false;
		if (ReferenceEquals(this, other)) return true;

        // SequenceEqual compares the entries in order using StaticCustomization's Equals, so the
        // same entries in a different order are not equal.
        return other is StaticCustomizationStack<TValue> t
			&& Customizations.SequenceEqual(t.Customizations);
    }
    public override bool Equals(object? obj) => obj is StaticCustomizationStack<TValue> v && Equals(v);
    public override int GetHashCode()
    {
        // Hashes each entry in order, which matches the order-sensitive Equals.
        HashCode code = default; code.AddRange(Customizations); return code.ToHashCode();
    }

	/// <summary>
	/// Yields the customizations from the most recent to the oldest, each selector
	/// narrowed so that it excludes the selectors of all more recent customizations.
	/// </summary>
	public IEnumerable<SelectorCustomization<TValue>> GetWithExcludeSelectors()
	{
		// Collects the raw selectors of the entries already yielded, not their narrowed forms.
		// Because the iterator is lazy, each enumeration starts again with an empty list.
		var exceptions = ImmutableArray.CreateBuilder<ISyntaxNodeSelector>();

		for (var i = Customizations.Length - 1; i >= 0; i--)
		{
			var customization = Customizations[i];
			var selector = customization.Target.GetSelector();
            // For a stack [A, B, C], this yields C unchanged, then B and not C, then A and not (C
            // or B).
            var effective = exceptions.Count > 0
				? new AllSelector(selector, new NotSelector(AnySelector.Create([.. exceptions])))
				: selector;

            yield return new(effective, customization.Value);

			exceptions.Add(selector);
        }
	}

	public StaticCustomizationStack<TValue> InsertBehind(StaticCustomization<TValue> customization)
	{
		// Reads the constructor parameter, which holds the same array as Customizations.
		var value = customizations;
		return new(value.Insert(0, customization));
	}
	public StaticCustomizationStack<TValue> Prune(IStaticCustomizationTarget target)
		=> new(Customizations.Where(x => !x.Target.IsSubsetOf(target)).ToImmutableArray());
	public StaticCustomizationStack<TValue> Push(IStaticCustomizationTarget target, TValue value)
		=> Push(StaticCustomization.Create(target, value));
	public StaticCustomizationStack<TValue> Push(StaticCustomization<TValue> customization)
	{
		// Entries with the same target or a narrower one are removed first, so an older entry that
		// the new one fully covers does not stay below it.
		var value = customizations.Where(x => !x.Target.IsSubsetOf(customization.Target)).ToImmutableArray();
		value = value.Add(customization);

		return new(value);
	}

	public sealed class Serializer : Dratanor.Serialization.Composites.CompositeSerializer<StaticCustomizationStack<TValue>>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			// The whole entry array is stored as member 0.
			this.RegisterMember<ImmutableArray<StaticCustomization<TValue>>>(0, nameof(Customizations));
		}
	}
}
