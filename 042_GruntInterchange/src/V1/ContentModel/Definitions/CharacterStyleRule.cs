namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A rule that applies character style formatting.
/// </summary>
public sealed class CharacterStyleRule : Rule
{
    public RuleColor? Color { get; set; }

    public string? FontFamily { get; set; }

    public double? FontSize { get; set; }

    public bool? Bold { get; set; }

    public bool? Italic { get; set; }

    public bool? Underline { get; set; }

    public bool? Strikethrough { get; set; }
}
