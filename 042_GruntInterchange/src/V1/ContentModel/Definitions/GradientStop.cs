namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A colour (#RRGGBB) at an offset of a continuous fill.
/// </summary>
public sealed class GradientStop
{
    public string? Color { get; set; }

    public double Offset { get; set; }
}
