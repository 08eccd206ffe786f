/*
 * Wraps a swatch source in a new ColorPointerConverter on each ToConverter call.
 */
namespace Dratanor.Oak.Core.Theming;

public static class ColorSwatchSourceExtensions
{
    public static IColorPointerConverter ToConverter(this IColorSwatchSource source)
    {
        return new ColorPointerConverter(source);
    }
}
