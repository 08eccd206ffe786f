using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.SelectionSystem;

/// <summary>
/// Selection that matches all auxiliaries attached to the target plot definition.
/// </summary>
public sealed record AllAuxiliariesSelection : IAuxiliarySelection
{
	/// <summary>
	/// A null plot definition yields an empty sequence rather than throwing, so callers can
	/// enumerate without a null check.
	/// </summary>
	public IEnumerable<ModifierAuxiliaryKey> ResolveAuxiliaryKeys(IPlotDefinition? input)
		=> input?.Auxiliaries.Select(x => x.Key)
		   ?? Array.Empty<ModifierAuxiliaryKey>();
}
