namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// The values of TickmarkPosition as the interchange format names them.
/// </summary>
public enum TickmarkPosition
{
    None,
    Inside,
    Outside,
    Cross,
}
