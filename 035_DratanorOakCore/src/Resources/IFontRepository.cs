/*
 * Lists system font family references and resolves one by key, returning a Maybe so that a lookup
 * can come back empty.
 */
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.OptionProviders;

namespace Dratanor.Oak.Core.Resources;

public interface IFontRepository
{
    ImmutableArray<SystemFontFamilyReference> Fonts { get; }
    Maybe<SystemFontFamilyReference> ResolveReference(FontFamilyKey key);
}
