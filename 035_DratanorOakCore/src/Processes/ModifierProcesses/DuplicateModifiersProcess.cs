/*
 * Duplicates modifiers on a page object. For each requested key, in array order, it looks up the
 * modifier and its enclosing group, clones the modifier through the unique cloner and inserts the
 * clone directly after the original. Keys that are not found are skipped. Because input is
 * reassigned on each pass, later keys see a collection that already holds the earlier clones.
 */
using System.Collections.Immutable;

using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Processes.ModifierProcesses;

public sealed class DuplicateModifiersProcess(ImmutableArray<ModifierKey> modifierKeys, IUniqueCloner<IModifier> uniqueCloner)
	: IProcess<IModifiablePageObject, IModifiablePageObject>
{
	private readonly ImmutableArray<ModifierKey> _modifierKeys = modifierKeys;

	private readonly IUniqueCloner<IModifier> _uniqueCloner = uniqueCloner ?? throw new ArgumentNullException(nameof(uniqueCloner));

	public IModifiablePageObject Resolve(IModifiablePageObject input)
	{
		foreach (ModifierKey modifierKey in _modifierKeys)
		{
			GroupedModifier? groupedModifier = input.Modifiers.GetModifierAndGroup(modifierKey);

			if (groupedModifier != null)
			{
				IModifier originalModifier = groupedModifier.Modifier;
				IModifier clonedModifier = _uniqueCloner.Clone(originalModifier);
				ModifierCollection newModifiers = input.Modifiers;
				ModifierGroup? originalGroup = groupedModifier.Group;

				if (originalGroup != null)
				{
					// The clone goes into the slot right after the original inside its group: for
					// group [A,B,C] and key B, IndexOf gives 1, so the clone lands at 2, giving
					// [A,B,B',C], and the rebuilt group then replaces the old one.
					int insertIndex = originalGroup.Modifiers.IndexOf(originalModifier) + 1;
					ModifierGroup newGroup = originalGroup.WithModifiers(originalGroup.Modifiers.Insert(insertIndex, clonedModifier));
					newModifiers = newModifiers.Replace(originalGroup, newGroup);
				}
				else
				{
					// With no enclosing group, the same after-the-original rule is applied to the
					// first level of the collection.
					newModifiers = input.Modifiers.Insert(input.Modifiers.IndexOf(originalModifier) + 1, clonedModifier);
				}

				input = input.WithModifiers(newModifiers);
			}
		}

		return input;
	}
}
