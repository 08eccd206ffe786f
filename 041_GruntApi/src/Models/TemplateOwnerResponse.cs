/*
 * Memberless element type of the array that GetTemplateCollectionsAsync returns.
 */
namespace Grunt.Api.Models;

public sealed record TemplateOwnerResponse;
