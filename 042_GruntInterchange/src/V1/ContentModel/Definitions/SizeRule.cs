namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A rule that applies size formatting.
/// </summary>
public sealed class SizeRule : Rule
{
    public double? Width { get; set; }

    public string? WidthMode { get; set; }

    public double? Height { get; set; }

    public string? HeightMode { get; set; }
}
