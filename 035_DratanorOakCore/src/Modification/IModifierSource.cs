/*
 * Exposes the raw modifier suggestions that a source offers.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Modification
{
    public interface IModifierSource
    {
        ImmutableArray<RawModifierSuggestion> RawSuggestions { get; }
    }
}
