namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Selects alternating.
/// </summary>
public sealed class AlternatingTarget : RuleTarget
{
    public string? Mode { get; set; }
}
