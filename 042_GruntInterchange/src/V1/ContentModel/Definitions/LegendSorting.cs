namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// The values of LegendSorting as the interchange format names them.
/// </summary>
public enum LegendSorting
{
    Reversed,
    ReverseOrder = Reversed,
}
