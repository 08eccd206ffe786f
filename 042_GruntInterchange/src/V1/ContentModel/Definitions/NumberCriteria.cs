namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: number criteria.
/// </summary>
public sealed class NumberCriteria : Criteria
{
    public string? Operator { get; set; }

    public double Value { get; set; }
}
