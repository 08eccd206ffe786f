using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using System.Linq;

namespace Dratanor.Oak.Core.Filtering;

/// <summary>
/// Helpers for working with <see cref="IFilter"/>s.
/// </summary>
public static class Filter
{
    /// <summary>
    /// Converts <see cref="Foundation.FunctionalList{T}"/>s of included and excluded <see cref="IFilter"/>s into a single <see cref="ISyntaxNodeSelector"/>.
    /// </summary>
    public static ISyntaxNodeSelector CombineToSelectors(
        Foundation.FunctionalList<IFilter> include,
        Foundation.FunctionalList<IFilter> exclude)
    {
        // Each excluded syntax filter becomes a NotSelector, and all must hold, so a node matching
        // any exclude is rejected; non-syntax filters are ignored.
        AllSelector tagSelector =
            new(
                exclude.OfType<ISyntaxFilter>()
                .Select(static f => new NotSelector(f.GetSelector()))
                .ToArray());

        // Includes of the same Kind are ORed and different kinds ANDed; for two tag filters and
        // one type filter, a node needs either tag and the type.
        AllSelector itemSelector =
            new(
                include.OfType<ISyntaxFilter>()
                .GroupBy(static x => x.Kind)
                .Select(static x => AnySelector.Create(x.Select(static f => f.GetSelector())))
                .ToArray());

        // A node must pass both the exclude and include parts; with no filters on either side,
        // both AllSelectors are empty.
        AllSelector include2 =
            new(
                tagSelector,
                itemSelector);

        return include2;
    }
}
