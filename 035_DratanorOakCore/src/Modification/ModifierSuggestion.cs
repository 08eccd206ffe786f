/*
 * Immutable suggestion pairing a modifier template with its score, category and aliases. Template
 * and category must be non-null. Aliases is a struct, so a default ImmutableArray is stored as-is,
 * and enumerating it throws.
 */
using System;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Modification
{
    public sealed class ModifierSuggestion
    {
        public ModifierSuggestion(IModifier modifierTemplate, SuggestionScore score, string category, ImmutableArray<string> aliases)
        {
            ModifierTemplate = modifierTemplate ?? throw new ArgumentNullException(nameof(modifierTemplate));
            Score = score;
            Category = category ?? throw new ArgumentNullException(nameof(category));
            Aliases = aliases;
        }

        public ImmutableArray<string> Aliases { get; }
        public string Category { get; }
        public IModifier ModifierTemplate { get; }
        public SuggestionScore Score { get; }
    }
}
