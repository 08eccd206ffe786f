namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: series definition explicit.
/// </summary>
public sealed class SeriesDefinitionExplicit : SeriesDefinition
{
    public IReadOnlyList<SeriesItem>? Items { get; set; }
}
