namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: axis break.
/// </summary>
public sealed class AxisBreak
{
    public string? Anchor { get; set; }

    public double BreakCoverage { get; set; }
}
