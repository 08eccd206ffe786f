namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: axis extent fixed.
/// </summary>
public sealed class AxisExtentFixed : AxisExtent
{
    public double Value { get; set; }
}
