namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: radar markers.
/// </summary>
public sealed class RadarMarkers
{
    public bool Visible { get; set; }

    public string? Shape { get; set; }

    public double? Size { get; set; }
}
