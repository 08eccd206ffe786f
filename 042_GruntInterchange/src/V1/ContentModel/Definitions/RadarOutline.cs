namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: radar outline.
/// </summary>
public sealed class RadarOutline
{
    public bool Visible { get; set; }

    public double? Width { get; set; }
}
