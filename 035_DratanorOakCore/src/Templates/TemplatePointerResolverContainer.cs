/*
 * Chooses the resolver for a template source by filtering the registered resolvers with CanHandle.
 * It returns null when none match, the resolver itself when exactly one matches, or a composite
 * otherwise. The composite queries every matching resolver and merges their containers through the
 * source merger.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Templates;

public class TemplatePointerResolverContainer(IEnumerable<ITemplatePointerResolver> resolvers, ITemplateSourceMerger templateSourceMerger, Configuration.IConfiguration configuration) : ITemplatePointerResolverContainer
{
    /// <summary>
    /// The resolvers are copied into an immutable array once at construction, so later changes to
    /// the passed sequence do not affect lookups.
    /// </summary>
    private readonly ImmutableArray<ITemplatePointerResolver> _resolvers = [.. resolvers];
    private readonly ITemplateSourceMerger _templateSourceMerger = templateSourceMerger;

    public ITemplatePointerResolver? GetResolver(ITemplateSource templateSource)
    {
        var functionalResolvers = _resolvers.Where(x => x.CanHandle(templateSource)).ToFunctionalList();
        if (functionalResolvers.Length == 0)
        {
            return null;
        }
        if (functionalResolvers.Length == 1)
        {
            return functionalResolvers[0];
        }
        // With two or more matches, a new composite is built on each call, so every matching
        // resolver contributes templates.
        return new CompositeTemplatePointerResolver(_templateSourceMerger, functionalResolvers);
    }

    private class CompositeTemplatePointerResolver(
        ITemplateSourceMerger templateSourceMerger,
        FunctionalList<ITemplatePointerResolver> resolvers) : ITemplatePointerResolver
    {
        private readonly FunctionalList<ITemplatePointerResolver> _resolvers = resolvers;
        private readonly ITemplateSourceMerger _templateSourceMerger = templateSourceMerger;

        public bool CanHandle(ITemplateSource templateSource)
        {
            // The composite claims a source only if every wrapped resolver can handle it.
            return _resolvers.All(x => x.CanHandle(templateSource));
        }

        public MergedTemplatePointerContainer GetTemplates(FunctionalList<ITemplateSource> sources, TemplateFilter filter)
        {
            // Each resolver is queried eagerly with the same sources and filter, and MergeCore
            // then combines the resulting containers.
            var containers = _resolvers.Select(x => x.GetTemplates(sources, filter)).ToArray();
            return _templateSourceMerger.MergeCore(containers, filter);
        }
    }
}
