/*
 * Reports which template sources it can handle, and resolves sources under a filter into a merged
 * pointer container.
 */
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Templates;

public interface ITemplatePointerResolver
{
    bool CanHandle(ITemplateSource templateSource);
    MergedTemplatePointerContainer GetTemplates(FunctionalList<ITemplateSource> sources,
        TemplateFilter filter);
}
