namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: axis title.
/// </summary>
public sealed class AxisTitle
{
    public string? Text { get; set; }
}
