/*
 * Describes a font family as a fixed name and an immutable list of its fonts, plus a font type
 * that callers can still change after construction.
 */
namespace Dratanor.ManagedWin32.Fonts;

using System.Collections.Immutable;

public class FontFamilyInfo
{
    public FontFamilyInfo(string name, FontType fontType, ImmutableList<FontInfo> fonts)
    {
        this.Name = name;
        this.FontType = fontType;
        this.Fonts = fonts;
    }

    public ImmutableList<FontInfo> Fonts { get; }

    public FontType FontType { get; set; }

    public string Name { get; }
}
