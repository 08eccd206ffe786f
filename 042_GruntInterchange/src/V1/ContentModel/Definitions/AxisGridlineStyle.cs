namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: axis gridline style.
/// </summary>
public sealed class AxisGridlineStyle
{
    public HexColor? Color { get; set; }

    public double Thickness { get; set; }
}
