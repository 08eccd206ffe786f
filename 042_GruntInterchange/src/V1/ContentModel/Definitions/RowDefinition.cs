namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A row of a table.
/// </summary>
public sealed class RowDefinition : DimensionDefinition
{
}
