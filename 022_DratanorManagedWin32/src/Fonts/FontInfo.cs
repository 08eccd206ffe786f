/*
 * Holds one font's full name and face name plus a settable type; the constructor rejects a null
 * face name but accepts a null full name.
 */
namespace Dratanor.ManagedWin32.Fonts;

public class FontInfo
{
    public FontInfo(string fullName, string faceName, FontType fontType)
    {
        this.FullName = fullName;
        this.FaceName = faceName ?? throw new ArgumentNullException(nameof(faceName));
        this.FontType = fontType;
    }

    public string FaceName { get; }

    public FontType FontType { get; set; }

    public string FullName { get; }
}
