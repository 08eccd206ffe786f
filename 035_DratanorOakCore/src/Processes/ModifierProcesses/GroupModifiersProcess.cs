/*
 * Wraps the page object's modifiers whose keys are in the given set into one new group with a
 * fresh unique key. The group is placed where the first match stood, and the matches keep their
 * relative order. The walk starts at the first level and descends into groups that do not match,
 * so matches inside such a group are gathered into their own new group within it.
 */
using System.Collections.Immutable;

using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Processes.ModifierProcesses;

public sealed class GroupModifiersProcess(ImmutableHashSet<ModifierKey> modifierKeys)
	: IProcess<IModifiablePageObject, IModifiablePageObject>
{
	private readonly ImmutableHashSet<ModifierKey> _modifierKeys = modifierKeys;

	// here we group all the modifiers that match to keeping their order inside the new group
	private ImmutableArray<IModifier> GroupModfiers(ImmutableArray<IModifier> oldModifiers, ImmutableHashSet<ModifierKey> modifierKeys)
	{
		// Sized to the old length because every match collapses into one slot; the unused trailing
		// slots stay null and are filtered out at the end.
		IModifier[] tmpModifiers = new IModifier[oldModifiers.Length];

		IModifier[] modifiersToGroup = new IModifier[modifierKeys.Count];
		int groupIndex = 0;
		int i = 0;
		
		int groupIndexInNewCollection = -1;

		foreach (IModifier modifier in oldModifiers)
		{
			// The key test comes before the group test, so a matching group is moved whole into
			// the new group and its contents are not searched.
			if (modifierKeys.Contains(modifier.GetKey()))
			{
				if (groupIndex == 0)
				{
					// The first match reserves the current output slot for the group: for
					// [A,X,B,Y] with keys {A,B}, A reserves slot 0 and X and Y take slots 1 and 2,
					// so the result is [G(A,B),X,Y].
					groupIndexInNewCollection = i++;
				}

				modifiersToGroup[groupIndex++] = modifier;
			}
			else if (modifier is ModifierGroup mg)
			{
				mg = mg.WithModifiers(GroupModfiers(mg.Modifiers, modifierKeys));
				tmpModifiers[i++] = mg;
			}
			else
			{
				tmpModifiers[i++] = modifier;
			}
		}

		if (groupIndexInNewCollection != -1)
		{
			IModifier modifierGroup = ModifierGroup.Default.WithModifiers(ImmutableArray.Create(modifiersToGroup, 0, groupIndex));
			modifierGroup = modifierGroup.WithCore(modifierGroup.ModifierCore.WithKey(ModifierKey.CreateUnique()));
			tmpModifiers[groupIndexInNewCollection] = modifierGroup;
		}

		return ImmutableArray.ToImmutableArray(tmpModifiers.Where(x => x != null));
	}

	public IModifiablePageObject Resolve(IModifiablePageObject input)
	{
		ImmutableArray<IModifier> modifiers = GroupModfiers(input.Modifiers.GetFirstLevel(), _modifierKeys);
		
		ModifierCollection newModifiers = input.Modifiers.WithModifiers(modifiers);

		return input.WithModifiers(newModifiers);
	}
}
