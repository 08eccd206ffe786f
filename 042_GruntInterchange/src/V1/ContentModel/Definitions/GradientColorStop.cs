namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A colour (#RRGGBB) at an offset of a gradient scheme.
/// </summary>
public sealed class GradientColorStop
{
    public string? Color { get; set; }

    public double Offset { get; set; }
}
