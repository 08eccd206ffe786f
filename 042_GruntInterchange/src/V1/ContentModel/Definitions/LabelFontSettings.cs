namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: label font settings.
/// </summary>
public sealed class LabelFontSettings
{
    public RuleColor? Color { get; set; }

    public string? Family { get; set; }

    public double? Size { get; set; }

    public bool? Bold { get; set; }

    public bool? Italic { get; set; }

    public bool? Underline { get; set; }

    public bool? Strikethrough { get; set; }
}
