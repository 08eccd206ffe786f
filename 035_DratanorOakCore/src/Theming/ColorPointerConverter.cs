using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Theming;

/// <summary>
/// Converts between colours and pointers against the colours a swatch source offers: a page
/// colour pointer reads the page's theme colour, and a colour of the page's theme becomes a
/// pointer to it, so that it follows a change of theme.
/// </summary>
public sealed class ColorPointerConverter : IColorPointerConverter
{
    private readonly IColorSwatchSource _source;

    public ColorPointerConverter(IColorSwatchSource source)
    {
        _source = source ?? throw new ArgumentNullException(nameof(source));
    }

    public Color Convert(IColorPointer pointer) => pointer switch
    {
        ColorPointer local => local.ToColor(),
        AlphaColorPointer translucent => WithAlpha(Convert(translucent.Inner), translucent.Alpha),
        IExternalColorPointer external => new ExternalColorResolver(_source.PageColors).ResolveReference(external),
        _ => global::Grunt.Chromatics.Colors.Transparent,
    };

    public IColorPointer Convert(Color color)
    {
        foreach (var baseIndex in Enum.GetValues<ThemeBaseIndex>())
        {
            foreach (var variationIndex in Enum.GetValues<ThemeVariationIndex>())
            {
                if (_source.PageColors[baseIndex, variationIndex].Color == color)
                {
                    return new PageColorPointer(baseIndex, variationIndex);
                }
            }
        }

        return ColorPointer.FromColor(color);
    }

    private static Color WithAlpha(Color color, byte alpha) => Color.FromArgb(alpha, color.R, color.G, color.B);
}
