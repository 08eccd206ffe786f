namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: tick interval auto.
/// </summary>
public sealed class TickIntervalAuto : TickInterval
{
}
