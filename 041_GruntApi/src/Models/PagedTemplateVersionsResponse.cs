/*
 * Memberless record that ListTemplateVersionsAsync reads its page into.
 */
namespace Grunt.Api.Models;

public sealed record PagedTemplateVersionsResponse;
