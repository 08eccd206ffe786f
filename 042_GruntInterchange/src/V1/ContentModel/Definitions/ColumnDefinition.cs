namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A column of a table.
/// </summary>
public sealed class ColumnDefinition : DimensionDefinition
{
}
