/*
 * Holds an immutable, possibly nested list of modifiers that share one ModifierCore. Apply wraps
 * the package with the core's selector, then runs each visible syntax modifier in list order, so
 * each one sees the previous one's output. Lookup, removal and replacement search nested groups
 * depth-first and rebuild only the groups on the path to the change through WithModifiers, so
 * unchanged groups keep their identity. The serializer turns an older layout, with the core in
 * slot 0 and an optional name in slot 2, into the current core in slot 3.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Modification.Modifiers;

public sealed class ModifierGroup : IModifier, ISyntaxModifier
{
	private static readonly Lazy<ModifierGroup> s_default = new(() =>
	{
		return new ModifierGroup(ModifierCore.Create(),
		                         ImmutableArray<IModifier>.Empty);
	}
	);

	public ModifierGroup(ModifierCore modifierCore, ImmutableArray<IModifier> modifiers)
	{
		Modifiers    = modifiers;
		ModifierCore = modifierCore;
	}

	public static ModifierGroup Default => s_default.Value;

	public FilterDomain AvailableDomains => FilterDomain.None;

	public AbstractIcons Icon => AbstractIcons.Collection;

	public ModifierCore ModifierCore { get; }

	public ImmutableArray<IModifier> Modifiers { get; }

	public ISyntaxPackage Apply(ISyntaxPackage package)
	{
		// The wrapper keeps the group's core selector around the package while the children run.
		// Each child's Apply must return a SelectorDecoratedSyntaxPackage, or the cast on the
		// assignment below throws.
		SelectorDecoratedSyntaxPackage result = new(package, ModifierCore.GetCoreSelector());
		foreach (IModifier modifier in Modifiers)
		{
			// A modifier is skipped if its core is not Visible or if it does not implement
			// ISyntaxModifier.
			if (modifier.ModifierCore.Visible && modifier is ISyntaxModifier syntaxModifier)
			{
				result = (SelectorDecoratedSyntaxPackage)syntaxModifier.Apply(result);
			}
		}
		return result.Peel();
	}

	/// <summary>
	/// Each direct child's key is checked before the search descends into that child, if it is a
	/// group. The result pairs the match with its immediate parent group, not the root: for root
	/// [A, G[B]] and B's key, the result is (B, G).
	/// </summary>
	public GroupedModifier? GetByKey(ModifierKey key)
	{
		foreach (IModifier modifier in Modifiers)
		{
			if (modifier.GetKey() == key) return new GroupedModifier(modifier, this);
			if (modifier is ModifierGroup groupedModifier)
			{
				if (groupedModifier.GetByKey(key) is { } found)
				{
					return found;
				}
			}
		}
		return null;
	}
	
	public bool IsDataEqual(IModifier? other)
	{
		if (ReferenceEquals(this, other))
			return true;

		return other is ModifierGroup mg
				&& ModifierCore.IsDataEqual(mg.ModifierCore)
				&& Modifiers.IsSequenceDataEqual(mg.Modifiers);
	}

	/// <summary>
	/// Matches by reference, not by key or data equality, and removes only the first match found
	/// depth-first. On a miss it returns (false, this) unchanged.
	/// </summary>
	public (bool removed, ModifierGroup modifierGroup) Remove(IModifier toRemove)
	{
		for (int i = 0; i < Modifiers.Length; i++)
		{
			if (ReferenceEquals(Modifiers[i], toRemove))
			{
				ImmutableArray<IModifier> newModifiers = Modifiers.RemoveAt(i);
				return (true, WithModifiers(newModifiers));
			}
			else if (Modifiers[i] is ModifierGroup modifierGroup)
			{
				(bool removed, ModifierGroup modifierGroup) innerRemoval = modifierGroup.Remove(toRemove);
				if (innerRemoval.removed)
				{
					// The rebuilt nested group takes its old index, so sibling order is kept.
					ImmutableArray<IModifier> newModifiers = Modifiers.SetItem(i, innerRemoval.modifierGroup);
					return (true, WithModifiers(newModifiers));
				}
			}
		}
		return (false, this);
	}

	/// <summary>
	/// Removes every child, at any depth, whose core key is in the set. Iterating backwards keeps
	/// RemoveAt from shifting the indices still to be visited. The builder is created only on the
	/// first change, so the same instance comes back when nothing matches; the ReferenceEquals test
	/// below relies on that. For [A(k1), G[B(k2)], C(k1)] and {k1}: C is removed, G comes back
	/// unchanged, A is removed, and the result is [G].
	/// </summary>
	public ModifierGroup Remove(ImmutableHashSet<ModifierKey> modifierKeys)
	{
		ImmutableArray<IModifier>.Builder? builder = null;
		ImmutableArray<IModifier>.Builder GetBuilder()
		{
			return builder ??= Modifiers.ToBuilder();
		}

		for (int i = Modifiers.Length - 1; i >= 0; i--)
		{
			if (modifierKeys.Contains(Modifiers[i].ModifierCore.Key))
			{
				builder = GetBuilder();
				builder.RemoveAt(i);
			}
			else if (Modifiers[i] is ModifierGroup modifierGroup)
			{
				ModifierGroup newNestedGroup = modifierGroup.Remove(modifierKeys);
				if (!ReferenceEquals(modifierGroup, newNestedGroup))
				{
					builder ??= GetBuilder();
					// Indexing by i is still valid because only higher indices have been removed
					// so far.
					builder[i] = newNestedGroup;
				}
			}
		}

		return builder == null ? this : WithModifiers(builder.ToImmutable());
	}

	/// <summary>
	/// Uses the same reference match and first-hit traversal as the single-item Remove; toAdd takes
	/// the exact slot of the match.
	/// </summary>
	public (bool replaced, ModifierGroup modifierGroup) Replace(
		IModifier toRemove, IModifier toAdd
	)
	{
		for (int i = 0; i < Modifiers.Length; i++)
		{
			if (ReferenceEquals(Modifiers[i], toRemove))
			{
				ImmutableArray<IModifier> newModifiers = Modifiers.SetItem(i, toAdd);
				return (true, WithModifiers(newModifiers));
			}
			else if (Modifiers[i] is ModifierGroup modifierGroup)
			{
				(bool removed, ModifierGroup modifierGroup) innerRemoval
					= modifierGroup.Replace(toRemove, toAdd);
				if (innerRemoval.removed)
				{
					ImmutableArray<IModifier> newModifiers =
						Modifiers.SetItem(i, innerRemoval.modifierGroup);
					return (true, WithModifiers(newModifiers));
				}
			}
		}
		return (false, this);
	}

	public IModifier WithModifierCore(ModifierCore modifierCore)
	{
		return new ModifierGroup(modifierCore, Modifiers);
	}

	public ModifierGroup WithModifiers(params ImmutableArray<IModifier> modifiers)
	{
		return new ModifierGroup(ModifierCore, modifiers);
	}

	public sealed class Serializer : CompositeSerializer<ModifierGroup>
	{
		protected override void Configure()
		{
			SkipConstructor = true;

			// Slots 0 and 2 exist only to read older data and map to no property. Slot 1 holds the
			// children and slot 3 the current core.
			RegisterMigration<ModifierCore>(0);
			RegisterMember<ImmutableArray<IModifier>>(1, nameof(ModifierGroup.Modifiers));
			RegisterMigration<string?>(2);
			RegisterMember<ModifierCore>(3, nameof(ModifierGroup.ModifierCore));
		}

		protected override void Migrate(IMigrationMessage message)
		{
			// Runs only for old data that has a core in slot 0 and none in slot 3. An explicitly
			// set name in slot 2 is folded into that core as a manually set name before it is
			// written to slot 3.
			if (message.IsExplicitlySet(0) && message.IsExplicitlySet(3) is false)
			{
				ModifierCore modifierCore = message.GetMemberValue<ModifierCore>(0);
				if (message.IsExplicitlySet(2))
				{
					string? name = message.GetMemberValue<string?>(2);
					modifierCore = modifierCore.WithName(ModableValue.Create(name, NameSettingMode.Manual));
				}
				message.OverwriteValue(3, modifierCore);
			}
		}
	}
}
