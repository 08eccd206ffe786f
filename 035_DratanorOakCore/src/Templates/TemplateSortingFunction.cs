/*
 * Sort orders for templates: by name, by update time in either direction, or by relevance.
 */
namespace Dratanor.Oak.Core.Templates;

public enum TemplateSortingFunction
{
    NameAscending,
    UpdatedAscending,
    UpdatedDescending,
    Relevance
}
