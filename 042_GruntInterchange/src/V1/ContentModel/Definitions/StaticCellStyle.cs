namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Formatting set directly on one cell.
/// </summary>
public sealed class StaticCellStyle
{
    public string? Cell { get; set; }

    public RuleColor? BackgroundColor { get; set; }

    public RuleColor? FontColor { get; set; }

    public double? FontSize { get; set; }

    public bool? Bold { get; set; }

    public bool? Italic { get; set; }

    public bool? Underline { get; set; }

    public string? HorizontalAlignment { get; set; }

    public double? ParagraphSpacing { get; set; }
}
