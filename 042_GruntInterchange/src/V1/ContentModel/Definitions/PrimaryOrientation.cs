namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// The values of PrimaryOrientation as the interchange format names them.
/// </summary>
public enum PrimaryOrientation
{
    Vertical,
    Horizontal,
}
