namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// No colour.
/// </summary>
public sealed class NoneColor : RuleColor
{
}
