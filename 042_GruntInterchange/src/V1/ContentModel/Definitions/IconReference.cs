namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// An icon of the icon catalogue, by index.
/// </summary>
public sealed class IconReference
{
    public int Index { get; set; }
}
