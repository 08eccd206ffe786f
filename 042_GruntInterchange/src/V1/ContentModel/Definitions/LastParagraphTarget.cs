namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Selects last paragraph.
/// </summary>
public sealed class LastParagraphTarget : RuleTarget
{
    public int Count { get; set; }
}
