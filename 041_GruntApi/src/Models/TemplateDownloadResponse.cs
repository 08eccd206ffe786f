/*
 * Reply of DownloadTemplateAsync: a BlobId and a SasUrl string.
 */
namespace Grunt.Api.Models;

public sealed record TemplateDownloadResponse(string BlobId, string SasUrl);
