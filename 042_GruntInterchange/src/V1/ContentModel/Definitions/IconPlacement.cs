namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Where a graphic sits in its cell.
/// </summary>
public sealed class IconPlacement
{
    public string? Mode { get; set; }

    public string? Position { get; set; }
}
