namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// The values of LegendAlignment as the interchange format names them.
/// </summary>
public enum LegendAlignment
{
    Start,
    Center,
    End,
}
