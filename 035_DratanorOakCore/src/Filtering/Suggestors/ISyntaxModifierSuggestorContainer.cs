using Dratanor.Oak.Core.Modification;
using Dratanor.Library;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Filtering.Suggestors
{
    /// <summary>
    /// This interface is implemented by objects containing Modifiers which might be suggested.
    /// </summary>
    public interface ISyntaxModifierSuggestorContainer
    {
        /// <summary>
        /// A lazily built sequence redoes its work on every enumeration, so materialise it when it
        /// is read twice.
        /// </summary>
        IEnumerable<ModifierSuggestion> SuggestModifiers();
    }

}
