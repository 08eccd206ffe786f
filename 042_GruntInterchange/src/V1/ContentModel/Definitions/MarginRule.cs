namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A rule that applies margin formatting.
/// </summary>
public sealed class MarginRule : Rule
{
    public double Left { get; set; }

    public double Top { get; set; }

    public double Right { get; set; }

    public double Bottom { get; set; }
}
