namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: series color single.
/// </summary>
public sealed class SeriesColorSingle : SeriesColor
{
    public HexColor Color { get; set; }
}
