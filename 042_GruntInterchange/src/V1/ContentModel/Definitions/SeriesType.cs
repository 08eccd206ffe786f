namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// The values of SeriesType as the interchange format names them.
/// </summary>
public enum SeriesType
{
    Bar,
    Line,
    Area,
    Connector,
    Dumbbell,
}
