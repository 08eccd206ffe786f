namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: tick interval fixed.
/// </summary>
public sealed class TickIntervalFixed : TickInterval
{
    public double Step { get; set; }
}
