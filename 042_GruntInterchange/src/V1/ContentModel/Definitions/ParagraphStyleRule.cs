namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A rule that applies paragraph style formatting.
/// </summary>
public sealed class ParagraphStyleRule : Rule
{
    public string? Alignment { get; set; }

    public string? BulletStyle { get; set; }

    public bool? Wrap { get; set; }

    public int? ListLevel { get; set; }

    public double? ParagraphSpacing { get; set; }

    public double? LineHeight { get; set; }

    public string? LineHeightUnit { get; set; }

    public double? LeftIndentation { get; set; }

    public double? RightIndentation { get; set; }

    public double? FirstLineIndentation { get; set; }

    public double? HangingIndentation { get; set; }
}
