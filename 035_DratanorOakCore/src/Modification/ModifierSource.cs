/*
 * Immutable IModifierSource that hands back exactly the raw suggestion array it was constructed
 * with.
 */
using System.Collections.Immutable;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Modification
{
    public sealed class ModifierSource : IModifierSource
    {
        public ModifierSource(ImmutableArray<RawModifierSuggestion> suggestions)
        {
            RawSuggestions = suggestions;
        }

        public ImmutableArray<RawModifierSuggestion> RawSuggestions { get; }
    }
}
