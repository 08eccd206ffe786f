/*
 * Matches series nodes against a set of allowed (category, series) pairs. Create groups the pairs
 * by series key into a dictionary of category-key sets, so Accepts needs one lookup by the node's
 * series key and one set test with the category key found on the path.
 */
using System.Collections.Immutable;

using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class CategorySeriesSelector : ISyntaxNodeSelector
{
    /// <summary>
    /// Duplicate pairs collapse in the hash sets; for example (C1,S1), (C2,S1), (C1,S2) become S1
    /// -&gt; {C1,C2} and S2 -&gt; {C1}.
    /// </summary>
    public static CategorySeriesSelector Create(
        IEnumerable<(StructureDimensionKey categoryKey, SeriesKey seriesKey)> tuples) =>
        tuples.GroupBy(x => x.seriesKey, x => x.categoryKey)
            .ToImmutableDictionary(x => x.Key, x => x.ToImmutableHashSet())
            .Pipe(x => new CategorySeriesSelector(x));

    private CategorySeriesSelector(
        ImmutableDictionary<SeriesKey, ImmutableHashSet<StructureDimensionKey>> keys) =>
        _keys = keys;

    private readonly ImmutableDictionary<SeriesKey, ImmutableHashSet<StructureDimensionKey>> _keys;

    public bool Accepts(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver)
    {
        // Only nodes whose own annotation is a plot series can match.
        if (path.Current.Annotation is not IPlotSeriesAnnotation plot) return false;

        if (!_keys.TryGetValue(plot.Key, out var categoryKeys)) return false;

        var categoryKey = path.GetPlotCategoryKey();
        // A series with no category on its path never matches.
        if (categoryKey == null) return false;

        return categoryKeys.Contains(categoryKey.Value);
    }
}
