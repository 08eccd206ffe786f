namespace Grunt.ResourceTransformer;

/// <summary>
/// How an SVG file is turned into a vector image.
/// </summary>
public sealed class SvgTransformerOptions
{
    public SvgTransformerOptions(bool convertStrokesToFills, bool replaceFontFamilyWithDefault)
    {
        ConvertStrokesToFills = convertStrokesToFills;
        ReplaceFontFamilyWithDefault = replaceFontFamilyWithDefault;
    }

    /// <summary>
    /// Strokes become filled outlines, for renderers that draw fills only; otherwise they keep a pen.
    /// </summary>
    public bool ConvertStrokesToFills { get; }

    /// <summary>
    /// Text is drawn in the default font rather than in the one the file names.
    /// </summary>
    public bool ReplaceFontFamilyWithDefault { get; }
}
