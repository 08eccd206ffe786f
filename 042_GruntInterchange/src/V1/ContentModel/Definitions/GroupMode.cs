namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// The values of GroupMode as the interchange format names them.
/// </summary>
public enum GroupMode
{
    Clustered,
    Stacked,
    Stacked100,
    Percent,
    ExternalCategories,
}
