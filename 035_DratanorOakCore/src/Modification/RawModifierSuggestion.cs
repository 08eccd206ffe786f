/*
 * Holds an immutable description of a modifier offered as a suggestion: a template modifier, a
 * category, aliases, whether the selection serves as its domain, and a set of page-object types
 * that limits where it applies. The other two constructors both end in the one taking an
 * ImmutableHashSet, which rejects a null template or category. IsApplicableForPageObject then
 * tests a page object's runtime type against that set.
 */
using Dratanor.Oak.Core.DocumentModel;
using System;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Modification
{
    public sealed class RawModifierSuggestion
    {
        public RawModifierSuggestion(
            IModifier modifierTemplate,
            string category,
            ImmutableArray<string> aliases,
            bool useSelectionAsDomain = true,
            params Type[] includedTypes) : this(
            modifierTemplate,
            category,
            aliases,
            useSelectionAsDomain,
            includedTypes.ToImmutableHashSet())
        {
        }

        public RawModifierSuggestion(
            IModifier modifierTemplate,
            string category,
            ImmutableArray<string> aliases,
            bool useSelectionAsDomain,
            ImmutableHashSet<Type> includedTypes)
        {
            ModifierTemplate = modifierTemplate ?? throw new ArgumentNullException(nameof(modifierTemplate));
            Category = category ?? throw new ArgumentNullException(nameof(category));
            Aliases = aliases;
            UseSelectionAsDomain = useSelectionAsDomain;
            IncludedTypes = includedTypes;
        }

        public RawModifierSuggestion(
            IModifier modifierTemplate,
            string category,
            ImmutableArray<string> aliases,
            params Type[] includedTypes) : this(
            modifierTemplate,
            category,
            aliases,
            true,
            includedTypes)
        {
        }

        public ImmutableArray<string> Aliases { get; }

        public string Category { get; }

        public ImmutableHashSet<Type> IncludedTypes { get; }

        public IModifier ModifierTemplate { get; }

        public bool UseSelectionAsDomain { get; }

        public bool IsApplicableForPageObject(IPageObject pageObject)
        {
            // An empty type set means no restriction, so every page object qualifies and the
            // object is not even inspected. Otherwise the match is on the exact runtime type, so a
            // subclass of an included type does not match.
            return IncludedTypes.IsEmpty || IncludedTypes.Contains(pageObject.GetType());
        }
    }
}
