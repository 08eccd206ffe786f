/*
 * Builds type-filter predicates that accept a pointer according to its concrete kind and the
 * matching flag.
 */
namespace Dratanor.Oak.Core.Templates;

public sealed class TemplateFilterFunction : ITemplateFilterFunction
{
    public Func<ITemplatePointer, bool> BuildFilter(TemplateTypeFilter templateTypeFilter)
    {
        return template => IsMatch(template, templateTypeFilter);
    }

    public bool IsMatch(ITemplatePointer templatePointer, TemplateTypeFilter templateTypeFilter)
    {
        // Grx pointers are tested first. Any pointer that is neither kind is always rejected,
        // whatever the flags are.
        switch (templatePointer)
        {
            case LocalGrxTemplatePointer: return templateTypeFilter.Grunts;
            case IPageTemplatePointer: return templateTypeFilter.PageTemplates;
            default: return false;
        }
    }
}
