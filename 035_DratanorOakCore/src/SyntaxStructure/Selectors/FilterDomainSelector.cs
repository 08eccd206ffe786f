/*
 * Accepts a node when its annotation's domain shares at least one flag with the domains given at
 * construction.
 */
using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class FilterDomainSelector : ISyntaxNodeSelector
{
    private readonly FilterDomain _domains;

    public FilterDomainSelector(FilterDomain domains) =>
        _domains = domains;

    public bool Accepts(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver)
    {
        var ant = path.Current.Annotation;
        // A node with no domain flags never matches; with domains A|B a node in B matches, one in
        // C alone does not.
        if (ant.Domain == 0) return false;
        if ((_domains & ant.Domain) == 0) return false;
        return true;
    }
}
