/*
 * Holds the modifier selections resolved for a page object as an immutable list set at
 * construction.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

public sealed class ModifierSelectionResults
{
	public ModifierSelectionResults(ImmutableList<ModifierSelection> modifierSelections)
	{
		ModifierSelections = modifierSelections;
	}

	public ImmutableList<ModifierSelection> ModifierSelections { get; }
}
