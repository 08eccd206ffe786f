/*
 * Selects the keys of every auxiliary in a plot definition whose type matches the one fixed at
 * construction. Two selections are equal exactly when their types match, and the hash code agrees
 * with that.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SelectionSystem;

public sealed class AllAuxiliariesOfTypeSelection(AuxiliaryType auxiliaryType) : IAuxiliarySelection
{
	public AuxiliaryType AuxiliaryType { get; } = auxiliaryType;

	public bool Equals(AllAuxiliariesOfTypeSelection? other)
	{
		if (other is null)
			return false;

		return AuxiliaryType == other.AuxiliaryType;
	}

	public override bool Equals(object? obj) =>
		obj is AllAuxiliariesOfTypeSelection other && Equals(other);

	public override int GetHashCode() => HashCode.Combine(AuxiliaryType);

	/// <summary>
	/// A null input makes the whole chain null, so the coalesce returns an empty sequence;
	/// otherwise matching keys keep the order of Auxiliaries.
	/// </summary>
	public IEnumerable<ModifierAuxiliaryKey> ResolveAuxiliaryKeys(IPlotDefinition? input) =>
		input?.Auxiliaries
			.Where(x => x.AuxiliaryType == AuxiliaryType)
			.Select(x => x.Key) ?? [];
}
