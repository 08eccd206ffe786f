namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Selects first paragraph.
/// </summary>
public sealed class FirstParagraphTarget : RuleTarget
{
    public int Count { get; set; }
}
