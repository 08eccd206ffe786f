namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: series color auto.
/// </summary>
public sealed class SeriesColorAuto : SeriesColor
{
}
