using System;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// The words an item is found by in a search: its name and any further keywords.
    /// </summary>
    public sealed class Keywords
    {
        public Keywords(string name, ImmutableArray<string> keywords)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Words = keywords.IsDefault ? ImmutableArray<string>.Empty : keywords;
        }

        public string Name { get; }

        public ImmutableArray<string> Words { get; }

        /// <summary>
        /// How well a lower-case search text matches: 4 when it is the name, 3 when the name starts
        /// with it, 2 when the name contains it, 1 when a keyword contains it and 0 when nothing
        /// matches.
        /// </summary>
        public int GetDistance(string lowerFilter)
        {
            var name = Name.ToLowerInvariant();
            if (name == lowerFilter) return 4;
            if (name.StartsWith(lowerFilter, StringComparison.Ordinal)) return 3;
            if (name.Contains(lowerFilter, StringComparison.Ordinal)) return 2;
            return Words.Any(x => x.ToLowerInvariant().Contains(lowerFilter, StringComparison.Ordinal)) ? 1 : 0;
        }
    }
}
