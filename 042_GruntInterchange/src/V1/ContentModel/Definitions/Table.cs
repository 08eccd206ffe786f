namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A table: its dimensions, rules, tags and static cell styling.
/// </summary>
public sealed class Table : Component
{
    public IReadOnlyList<ColumnDefinition>? Columns { get; set; }

    public IReadOnlyList<RowDefinition>? Rows { get; set; }

    public IReadOnlyList<Rule>? Rules { get; set; }

    public IReadOnlyList<TagDefinition>? Tags { get; set; }

    public IReadOnlyList<StaticCellStyle>? StaticStyles { get; set; }

    public IReadOnlyList<StaticBorder>? StaticBorders { get; set; }
}
