using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modules;

namespace Dratanor.Oak.Core.Processes.ModifierProcesses;

/// <summary>
/// Adds one modifier to one page object's collection: at the end of its first level, or at the end
/// of the group keyed by modifierGroupKey.
/// </summary>
public sealed class AddModifierProcess(PageObjectKey pageObjectKey, IModifier modifier, ModifierKey? modifierGroupKey)
	: IProcess<Project, Project>
{
	private readonly IModifier _modifier = modifier;

	private readonly ModifierKey? _modifierGroupKey = modifierGroupKey;

	private readonly PageObjectKey _pageObjectKey = pageObjectKey;

	private ModifierCollection AddModifier(ModifierCollection modifierCollection)
	{
		if (_modifierGroupKey == null)
		{
			return modifierCollection.Add(_modifier);
		}

		// An unknown key or a key naming a non-group modifier leaves the collection unchanged, as
		// InjectModifiersProcess does.
		if (modifierCollection.GetModifier(_modifierGroupKey.Value) is not ModifierGroup modifierGroup)
		{
			return modifierCollection;
		}

		return modifierCollection.Replace(modifierGroup, modifierGroup.WithModifiers(modifierGroup.Modifiers.Add(_modifier)));
	}

	public Project Resolve(Project project)
	{
		return ProjectVisitorModule.VisitModifierCollection(project, (_, pageObjectKey, modifierCollection) =>
			pageObjectKey == _pageObjectKey ? AddModifier(modifierCollection) : modifierCollection);
	}
}
