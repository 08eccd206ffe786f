/*
 * Body for CreateTemplateAsync, holding only a name; the collection id travels in the path.
 */
namespace Grunt.Api.Models;

public sealed record TemplateCreateRequest(string Name);
