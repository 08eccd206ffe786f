/*
 * Font kinds whose explicit numbers, not their declaration order, decide what a raw integer casts
 * to.
 */
namespace Dratanor.ManagedWin32.Fonts;

public enum FontType
{
    Unknown = 1,
    TrueType = 4,
    PostScript = 2,
}
