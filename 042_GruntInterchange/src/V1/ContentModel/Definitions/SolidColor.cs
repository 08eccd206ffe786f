namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A fixed colour.
/// </summary>
public sealed class SolidColor : RuleColor
{
    public HexColor Hex { get; set; }
}
