/*
 * Search sort direction, sent by name as "Ascending" or "Descending".
 */
namespace Grunt.Api.Models;

public enum TemplateSortOrder
{
    Ascending,
    Descending,
}
