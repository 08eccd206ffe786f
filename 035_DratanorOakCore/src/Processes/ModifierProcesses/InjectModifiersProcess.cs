/*
 * Inserts a fixed list of modifiers into the modifier collection of one page object in a project.
 * The project visitor offers each modifier collection together with its page object key, and only
 * the collection whose key matches the stored key is changed. When a group key is given, the
 * modifiers go into that group's own list at the index; otherwise they go into the first level of
 * the collection at that index.
 */
using System.Collections.Immutable;

using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modules;

namespace Dratanor.Oak.Core.Processes.ModifierProcesses;

public sealed class InjectModifiersProcess(PageObjectKey pageObjectKey, ImmutableArray<IModifier> modifiers, int index, ModifierKey? toGroup)
	: IProcess<Project, Project>
{
	private readonly int _index = index;

	private readonly ImmutableArray<IModifier> _modifiers = modifiers;

	private readonly PageObjectKey _pageObjectKey = pageObjectKey;
	
	private readonly ModifierKey? _toGroup = toGroup;
	
	private ModifierCollection InjectAtIndex(ModifierCollection modifierCollection)
	{
		// Inserting from last to first at the same index keeps the given order: [M1,M2] inserted
		// at 1 into [A,B] gives [A,M2,B], then [A,M1,M2,B].
		for (int i = _modifiers.Length - 1; i >= 0; i--)
		{
			IModifier modifier = _modifiers[i];
			modifierCollection = modifierCollection.Insert(_index, modifier);
		}

		return modifierCollection;
	}

	private ModifierCollection InjectIntoGroup(ModifierKey groupKey, ModifierCollection modifierCollection)
	{
		// If the key is missing or names a modifier that is not a group, the collection is
		// returned unchanged.
		ModifierGroup? modifierGroup = modifierCollection.GetModifierAndGroup(groupKey)?.Modifier as ModifierGroup;

		if (modifierGroup == null)
		{
			return modifierCollection;
		}

		ImmutableArray<IModifier> newModifiers = modifierGroup.Modifiers;
		for (int i = _modifiers.Length - 1; i >= 0; i--)
		{
			// Here the index counts within the group's list, and ImmutableArray.Insert throws if
			// it is greater than that list's length.
			newModifiers = newModifiers.Insert(_index, _modifiers[i]);
		}

		ModifierGroup newModifierGroup = modifierGroup.WithModifiers(newModifiers);

		modifierCollection = modifierCollection.Replace(modifierGroup, newModifierGroup);
		
		return modifierCollection;
	}

	private ModifierCollection InjectModifiersInCollection(ModifierCollection modifierCollection)
	{
		if (_toGroup != null)
		{
			return InjectIntoGroup(_toGroup.Value, modifierCollection);
		}
		
		return InjectAtIndex(modifierCollection);
	}

	private ModifierCollection InjectModifiers(PageObjectKey pageObjectKey, ModifierCollection modifierCollection)
	{
		if (pageObjectKey != _pageObjectKey)
		{
			return modifierCollection;
		}

		return InjectModifiersInCollection(modifierCollection);
	}

	public Project Resolve(Project project)
	{
		return ProjectVisitorModule.VisitModifierCollection(project, (_, x, y) => InjectModifiers(x, y));
	}
}
