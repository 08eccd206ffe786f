/*
 * Search sort keys that SearchTemplatesAsync sends by name, e.g. "UpdatedAt".
 */
namespace Grunt.Api.Models;

public enum TemplateSortField
{
    Relevance,
    Name,
    UpdatedAt,
}
