using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Resources;

public class ExternalReferenceResolverFactory : IExternalReferenceResolverFactory
{
    private readonly ISessionFontRepository _fontRepository;

    public ExternalReferenceResolverFactory(ISessionFontRepository fontRepository)
    {
        _fontRepository = fontRepository;
    }

    /// <summary>
    /// Page objects rendered as SVG resolve fonts only against the system fonts, while other objects use the
    /// full session repository. The page default family is the resolver's fallback key in both
    /// cases.
    /// </summary>
    public ISyntaxExternalReferenceResolver<FontFamilyKey, ImmutableFontFamily> GetFontResolver(
        PageSettings pageSettings, IPageObject pageObject)
    {
        var strategy = PageObjectMigrationModule.RenderingStrategyForPageObject(pageObject);
        var key = pageSettings.DefaultFontFamily;
        IFontRepository fontRepository = strategy == PageObjectRenderingStrategy.AsSvg
            ? _fontRepository.SystemFonts
            : _fontRepository;
        return new FontResolver(fontRepository, key);
    }
}
