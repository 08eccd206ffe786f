namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Selects first row.
/// </summary>
public sealed class FirstRowTarget : RuleTarget
{
}
