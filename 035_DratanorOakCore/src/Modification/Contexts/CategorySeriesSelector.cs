/*
 * Matches series nodes against a fixed set of (category, series) pairs: Create groups the pairs
 * into a series-to-categories lookup, and Accepts checks the current node's series key first, then
 * the category key found on its path.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class CategorySeriesSelector : ISyntaxNodeSelector
    {
        public static CategorySeriesSelector Create(IEnumerable<(StructureDimensionKey CategoryKey, SeriesKey SeriesKey)> tuples)
        {
            // Duplicate pairs collapse in the hash sets; for example pairs (c1,s1), (c2,s1),
            // (c1,s2) become s1 → {c1,c2} and s2 → {c1}.
            return tuples
                .GroupBy(x => x.SeriesKey, x => x.CategoryKey)
                .ToImmutableDictionary(x => x.Key, x => x.ToImmutableHashSet())
                .Pipe(x => new CategorySeriesSelector(x));
        }

        private readonly ImmutableDictionary<SeriesKey, ImmutableHashSet<StructureDimensionKey>> _keys;

        private CategorySeriesSelector(ImmutableDictionary<SeriesKey, ImmutableHashSet<StructureDimensionKey>> keys)
        {
            _keys = keys;
        }

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            // Only a node whose own annotation is a plot series qualifies; ancestors are not
            // searched.
            var series = path.Current.Annotation as IPlotSeriesAnnotation;

            if (series == null)
                return false;

            if (!_keys.TryGetValue(series.Key, out var categoryKeys))
                return false;

            var categoryKey = path.GetPlotCategoryKey();

            if (!categoryKey.HasValue)
                return false;

            return categoryKeys.Contains(categoryKey.Value);
        }
    }
}
