/*
 * Turns an external colour pointer into a Color. A page colour pointer is looked up in the theme
 * colours by base and variation index, and a page background pointer yields the background colour.
 * Any other pointer throws KeyNotFoundException.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Theming;

/// <summary>
/// Resolves the colours that point outside the object: the page's theme colours and its
/// background.
/// </summary>
public sealed class ExternalColorResolver : ISyntaxExternalReferenceResolver<IExternalColorPointer, Color>
{
    private readonly IThemeColorCollection _themeColors;

    public ExternalColorResolver(IThemeColorCollection themeColors)
    {
        _themeColors = themeColors ?? throw new ArgumentNullException(nameof(themeColors));
    }

    public Color ResolveReference(IExternalColorPointer key) => key switch
    {
        PageColorPointer page => _themeColors[page.BaseIndex, page.VariationIndex].Color,
        PageBackgroundColorPointer => _themeColors.BackgroundColor,
        _ => throw new KeyNotFoundException($"No colour for {key}"),
    };

    /// <summary>
    /// Accepts exactly the two pointer types ResolveReference handles, so a validated key never
    /// reaches its throwing arm.
    /// </summary>
    public bool ValidateReference(IExternalColorPointer key) => key is PageColorPointer or PageBackgroundColorPointer;
}
