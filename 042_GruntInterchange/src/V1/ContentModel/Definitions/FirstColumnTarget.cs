namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Selects first column.
/// </summary>
public sealed class FirstColumnTarget : RuleTarget
{
}
