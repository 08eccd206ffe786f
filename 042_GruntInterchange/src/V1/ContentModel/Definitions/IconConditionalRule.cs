namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A rule that applies icon conditional formatting.
/// </summary>
public sealed class IconConditionalRule : Rule
{
    public IReadOnlyList<IconCondition>? Conditions { get; set; }

    public double? Width { get; set; }

    public string? WidthMode { get; set; }

    public double? Height { get; set; }

    public string? HeightMode { get; set; }

    public IconMargin? Margin { get; set; }

    public IconPlacement? Placement { get; set; }

    public IconValueSource? ValueSource { get; set; }
}
