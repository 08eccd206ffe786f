/*
 * Body for CreateTemplateCollectionAsync, sent as "ownerId" and "name" fields.
 */
namespace Grunt.Api.Models;

public sealed record TemplateCollectionCreateRequest(string OwnerId, string Name);
