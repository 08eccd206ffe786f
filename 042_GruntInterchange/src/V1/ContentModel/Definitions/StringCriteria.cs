namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: string criteria.
/// </summary>
public sealed class StringCriteria : Criteria
{
    public string? Operator { get; set; }

    public string? Text { get; set; }
}
