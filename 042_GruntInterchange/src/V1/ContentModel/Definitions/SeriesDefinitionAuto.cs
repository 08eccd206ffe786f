namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: series definition auto.
/// </summary>
public sealed class SeriesDefinitionAuto : SeriesDefinition
{
}
