namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Borders set directly on one cell.
/// </summary>
public sealed class StaticBorder
{
    public string? Cell { get; set; }

    public StaticBorderEdge? Top { get; set; }

    public StaticBorderEdge? Bottom { get; set; }

    public StaticBorderEdge? Left { get; set; }

    public StaticBorderEdge? Right { get; set; }
}
