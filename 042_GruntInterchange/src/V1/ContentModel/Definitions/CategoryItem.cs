namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: category item.
/// </summary>
public sealed class CategoryItem
{
    public string? Key { get; set; }

    public int RecordIndex { get; set; }
}
