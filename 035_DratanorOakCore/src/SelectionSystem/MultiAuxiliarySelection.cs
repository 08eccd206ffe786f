/*
 * Groups single selections under one auxiliary type and resolves to the key stored in each of
 * them.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SelectionSystem;

public sealed record MultiAuxiliarySelection(
	AuxiliaryType AuxiliaryType,
	ImmutableArray<SingleAuxiliarySelection> ModifierSelections)
	: IAuxiliarySelection
{
	/// <summary>
	/// As a params collection, selections can be passed as separate arguments.
	/// </summary>
	public static MultiAuxiliarySelection Create(AuxiliaryType type, params ImmutableArray<SingleAuxiliarySelection> selections) =>
		new(type, selections);

	/// <summary>
	/// The input is never read, so even a null plot yields every stored key, in array order.
	/// </summary>
	public IEnumerable<ModifierAuxiliaryKey> ResolveAuxiliaryKeys(IPlotDefinition? input) =>
		ModifierSelections.Select(x => x.Key);
}
