/*
 * Returns the pointer resolver to use for a given template source.
 */
namespace Dratanor.Oak.Core.Templates;

public interface ITemplatePointerResolverContainer
{
    ITemplatePointerResolver GetResolver(ITemplateSource templateSource);
}
