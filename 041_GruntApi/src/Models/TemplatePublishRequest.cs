/*
 * Body for PublishTemplateAsync: blob id, type, listing flag, width and height.
 */
namespace Grunt.Api.Models;

public sealed record TemplatePublishRequest(string BlobId, TemplateType TemplateType, bool IsListed, int Width, int Height);
