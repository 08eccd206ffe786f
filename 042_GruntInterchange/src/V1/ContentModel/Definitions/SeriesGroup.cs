namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: series group.
/// </summary>
public sealed class SeriesGroup
{
    public string? Key { get; set; }

    public GroupMode Mode { get; set; }
}
