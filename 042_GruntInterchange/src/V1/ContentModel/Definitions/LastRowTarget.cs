namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Selects last row.
/// </summary>
public sealed class LastRowTarget : RuleTarget
{
}
