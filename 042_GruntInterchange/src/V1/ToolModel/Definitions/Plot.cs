namespace Grunt.Interchange.V1.ToolModel.Definitions;

/// <summary>
/// Part of the interchange tool model: a plot the tool asks for, by its kind.
/// </summary>
public abstract class Plot
{
}
