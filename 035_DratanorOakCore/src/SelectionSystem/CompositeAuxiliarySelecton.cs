/*
 * Combines several selections by running each against the same plot definition and concatenating
 * their keys in array order.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SelectionSystem;

public sealed record CompositeAuxiliarySelecton(ImmutableArray<IAuxiliarySelection> ModifierSelections) : IAuxiliarySelection
{
	public static CompositeAuxiliarySelecton Create(params ImmutableArray<IAuxiliarySelection> selections) =>
		new(selections);

	/// <summary>
	/// Null input is passed through to every child unchanged; keys found by more than one child
	/// appear more than once.
	/// </summary>
	public IEnumerable<ModifierAuxiliaryKey> ResolveAuxiliaryKeys(IPlotDefinition? input) =>
		ModifierSelections.SelectMany(x => x.ResolveAuxiliaryKeys(input));
}
