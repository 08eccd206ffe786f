/*
 * Dissolves selected modifier groups, putting each group's child modifiers at the group's
 * position. Resolve takes the first-level modifiers and UngroupModifiers rewrites that list,
 * recursing into groups that stay. The result becomes the page object's new modifier collection.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class UngroupModifiersProcess : IProcess<IModifiablePageObject, IModifiablePageObject>
{
    private readonly ImmutableHashSet<ModifierKey> _modifierKeys;

    public UngroupModifiersProcess(ImmutableHashSet<ModifierKey> modifierKeys)
    {
        _modifierKeys = modifierKeys;
    }

    private ImmutableArray<IModifier> UngroupModifiers(ImmutableArray<IModifier> oldModifiers)
    {
        var modifiers = oldModifiers.ToList();

        for (var i = 0; i < modifiers.Count; i++)
        {
            if (modifiers[i] is ModifierGroup modifierGroup)
            {
                if (_modifierKeys.Contains(modifiers[i].ModifierCore.Key))
                {
                    modifiers.RemoveAt(i);
                    modifiers.InsertRange(i, modifierGroup.Modifiers);

                    // Skips past the inserted children so they are not examined again. For
                    // example, with [A, G(x, y, z), B] and G selected, i goes from 1 to 3, the
                    // loop makes it 4, and B is next. A group with no children gives i - 1, so the
                    // item that slid into position i is still checked.
                    i += (modifierGroup.Modifiers.Length - 1);

                    continue;
                }

                modifiers[i] = modifierGroup.WithModifiers(UngroupModifiers(modifierGroup.Modifiers));
            }
        }

        return modifiers.ToImmutableArray();
    }

    /// <summary>
    /// Replaces the selected ModifierGroups with their child modifiers.
    /// </summary>
    public IModifiablePageObject Resolve(IModifiablePageObject pageObject)
    {
        var modifiers = pageObject.Modifiers.GetFirstLevel();

        var newModifiers = new ModifierCollection(UngroupModifiers(modifiers));

        return pageObject.WithModifiers(newModifiers);
    }
}
