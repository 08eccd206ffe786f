namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: axis extent auto.
/// </summary>
public sealed class AxisExtentAuto : AxisExtent
{
}
