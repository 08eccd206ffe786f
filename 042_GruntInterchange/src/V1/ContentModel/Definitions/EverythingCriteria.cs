namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: everything criteria.
/// </summary>
public sealed class EverythingCriteria : Criteria
{
}
