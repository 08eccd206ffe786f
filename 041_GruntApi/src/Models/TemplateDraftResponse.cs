namespace Grunt.Api.Models;

/// <summary>
/// Where a draft's content and thumbnail are to be uploaded.
/// </summary>
public sealed record TemplateDraftResponse(string BlobId, string SasUrl, string ThumbnailSasUrl);
