/*
 * Exposes raw modifier suggestions as an immutable array.
 */
namespace Dratanor.Oak.Core.Modification;

using System.Collections.Immutable;

public interface IModifierSuggestionSource
{
	public ImmutableArray<RawModifierSuggestion> RawSuggestions { get; }
}
