namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Selects list item.
/// </summary>
public sealed class ListItemTarget : RuleTarget
{
    public int Level { get; set; }

    public string? Operator { get; set; }
}
