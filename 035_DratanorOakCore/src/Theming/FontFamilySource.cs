/*
 * Immutable pair of heading and body font family keys, fixed at construction.
 */
namespace Dratanor.Oak.Core.Theming;

public sealed class FontFamilySource : IFontFamilySource
{
    public FontFamilySource(FontFamilyKey heading, FontFamilyKey body)
    {
        Heading = heading;
        Body = body;
    }

    public FontFamilyKey Body { get; }

    public FontFamilyKey Heading { get; }
}
