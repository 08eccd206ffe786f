/*
 * Wraps one font repository as a session repository. The font list, key resolution and the
 * SystemFonts view all read that same repository, so SVG and non-SVG font resolvers see identical
 * fonts.
 */
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Oak.Core.OptionProviders;

namespace Dratanor.Oak.Core.Resources;

public class FallthroughSessionFontRepository : ISessionFontRepository
{
    private readonly IFontRepository _fontRepository;

    public FallthroughSessionFontRepository(IFontRepository fontRepository)
    {
        _fontRepository = fontRepository;
    }

    public ImmutableArray<SystemFontFamilyReference> Fonts => _fontRepository.Fonts;

    public IFontRepository SystemFonts => _fontRepository;
    public Maybe<SystemFontFamilyReference> ResolveReference(FontFamilyKey key)
    {
        return _fontRepository.ResolveReference(key);
    }
}
