/*
 * Provides a font family resolver, mapping font family keys to immutable font families, for given
 * page settings and one page object.
 */
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Resources;

public interface IExternalReferenceResolverFactory
{
    ISyntaxExternalReferenceResolver<FontFamilyKey, ImmutableFontFamily> GetFontResolver(
        PageSettings pageSettings, IPageObject pageObject);
}
