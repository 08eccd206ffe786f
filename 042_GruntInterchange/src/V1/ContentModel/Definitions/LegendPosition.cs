namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// The values of LegendPosition as the interchange format names them.
/// </summary>
public enum LegendPosition
{
    Right,
    Left,
    Top,
    Bottom,
    Custom,
}
