namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: axis gridlines.
/// </summary>
public sealed class AxisGridlines
{
    public bool Visible { get; set; }

    public AxisGridlineStyle? Style { get; set; }
}
