/*
 * Immutable navigation state. A null CurrentSource means all sources. WithAdjustment returns Empty
 * for AllSourcesFilter and a new filter for SpecificSourceFilter.
 */
namespace Dratanor.Oak.Core.Templates;

public sealed class TemplateNavigationFilter : ITemplateNavigationFilter
{
    public static TemplateNavigationFilter Empty = new();

    private TemplateNavigationFilter()
    {
    }

    private TemplateNavigationFilter(ITemplateSourceCrate currentSource) => CurrentSource = currentSource;

    public ITemplateSourceCrate? CurrentSource { get; }

    public ITemplateNavigationFilter WithAdjustment(ITemplateFilterAdjustment adjustment)
    {
        switch (adjustment)
        {
            case AllSourcesFilter:
                return Empty;
            case SpecificSourceFilter source:
                return new TemplateNavigationFilter(source.Crate);
        }
        // Any other adjustment type returns this same instance unchanged.
        return this;
    }
}
