namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Selects graphics mode.
/// </summary>
public sealed class GraphicsModeTarget : RuleTarget
{
}
