/*
 * Navigation adjustment that limits templates to those from one source crate.
 */
namespace Dratanor.Oak.Core.Templates;

public sealed class SpecificSourceFilter : ITemplateFilterAdjustment
{
    public SpecificSourceFilter(ITemplateSourceCrate crate)
    {
        Crate = crate;
    }

    public ITemplateSourceCrate Crate { get; }
}
