namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: axis tickmarks.
/// </summary>
public sealed class AxisTickmarks
{
    public bool Visible { get; set; }

    public TickmarkPosition Position { get; set; }
}
