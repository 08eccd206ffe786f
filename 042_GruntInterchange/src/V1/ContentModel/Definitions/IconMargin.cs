namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Space around a graphic, in points.
/// </summary>
public sealed class IconMargin
{
    public double Left { get; set; }

    public double Top { get; set; }

    public double Right { get; set; }

    public double Bottom { get; set; }
}
