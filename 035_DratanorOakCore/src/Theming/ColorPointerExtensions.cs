/*
 * Reports whether a color pointer, after AlphaColorPointer.StripAlpha, is either of the two
 * high-contrast pointer types.
 */
namespace Dratanor.Oak.Core.Theming;

public static class ColorPointerExtensions
{
    public static bool IsHighContrast(this IColorPointer pointer)
    {
        var pureColorPointer = AlphaColorPointer.StripAlpha(pointer);
        return pureColorPointer is HighContrastColorPointer or PaletteHighContrastColorPointer;
    }
}
