namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Selects last column.
/// </summary>
public sealed class LastColumnTarget : RuleTarget
{
}
