using System.Collections.Generic;
using System.Windows.Media;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.OptionProviders
{
    /// <summary>
    /// Repository for mapping between available fonts and font keys.
    /// </summary>
    public interface IFontRepository : ISyntaxExternalReferenceResolver<Key, FontFamily>
    {
        /// <summary>
        /// Gets all available fonts.
        /// </summary>
        IEnumerable<ImmutableFontOption> Fonts { get; }
    }
}
