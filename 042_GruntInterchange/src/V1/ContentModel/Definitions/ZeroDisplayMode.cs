namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// The values of ZeroDisplayMode as the interchange format names them.
/// </summary>
public enum ZeroDisplayMode
{
    Zero,
    Dash,
    Empty,
    Normal = Zero,
    Hyphen = Dash,
    None = Empty,
}
