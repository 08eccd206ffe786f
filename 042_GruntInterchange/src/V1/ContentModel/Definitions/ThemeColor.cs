namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A colour of the page theme: base name, variation and optional transparency (0 = opaque).
/// </summary>
public sealed class ThemeColor : RuleColor
{
    public string? Base { get; set; }

    public int Variation { get; set; }

    public double? Transparency { get; set; }
}
