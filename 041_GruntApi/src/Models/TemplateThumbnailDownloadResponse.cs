/*
 * Thumbnail reply shaped like TemplateDownloadResponse: a BlobId and a SasUrl.
 */
namespace Grunt.Api.Models;

public sealed record TemplateThumbnailDownloadResponse(string BlobId, string SasUrl);
