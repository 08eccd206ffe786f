namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// The values of SeriesDirection as the interchange format names them.
/// </summary>
public enum SeriesDirection
{
    Row,
    Column,
}
