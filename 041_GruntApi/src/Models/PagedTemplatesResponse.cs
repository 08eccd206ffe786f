namespace Grunt.Api.Models;

/// <summary>
/// One page of templates; a null continuation token ends the listing.
/// </summary>
public sealed record PagedTemplatesResponse(TemplateResponse[] Templates, string? ContinuationToken);
