namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A rule that applies fill alternating formatting.
/// </summary>
public sealed class FillAlternatingRule : Rule
{
    public string? Mode { get; set; }

    public RuleColor? PrimaryColor { get; set; }

    public RuleColor? SecondaryColor { get; set; }

    public string? BlendingMode { get; set; }
}
