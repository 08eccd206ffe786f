using System.Collections.Immutable;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SelectionSystem;

/// <summary>
/// Defines a single dumbbell connector selection.
/// </summary>
/// <param name="Key">
/// The key identifying the plot definition for which the selection is made.
/// </param>
/// <param name="CategoryKey">
/// The key identifying the structure dimension (category) that the selected connector belongs to.
/// </param>
public sealed record DumbbellConnectorSelection(PlotDefinitionKey Key, StructureDimensionKey CategoryKey)
	: IDumbbellConnectorSelection;

/// <summary>
/// Defines a selection that matches all dumbbell connectors of the target plot definition.
/// </summary>
/// <param name="Key">
/// The key identifying the plot definition for which the selection applies.
/// </param>
public sealed record AllDumbbellConnectorSelection(PlotDefinitionKey Key)
	: IDumbbellConnectorSelection;

/// <summary>
/// Defines a composite dumbbell selection containing multiple individual dumbbell connector selections.
/// </summary>
public sealed record CompositeDumbbellConnectorSelection(
	ImmutableArray<DumbbellConnectorSelection> Selections	
) : IDumbbellConnectorSelection 
{
	/// <summary>
	/// Materialises the sequence once into an immutable array, so later changes to a source
	/// collection do not affect the selection.
	/// </summary>
	public static CompositeDumbbellConnectorSelection Create(
		IEnumerable<DumbbellConnectorSelection> selections)
		=> new CompositeDumbbellConnectorSelection(selections.ToImmutableArray());
	
	/// <summary>
	/// Params overload for inline lists; an empty call produces a composite with zero selections.
	/// Note the record's generated equality compares the ImmutableArray by its underlying array
	/// reference, not by contents.
	/// </summary>
	public static CompositeDumbbellConnectorSelection Create(
		params ImmutableArray<DumbbellConnectorSelection> selections)
		=> new CompositeDumbbellConnectorSelection(selections);
}
