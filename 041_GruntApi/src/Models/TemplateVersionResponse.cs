namespace Grunt.Api.Models;

/// <summary>
/// The published version of a template; no blob id while it was never published.
/// </summary>
public sealed record TemplateVersionResponse(string? BlobId);
