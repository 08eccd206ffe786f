/*
 * Maps each series' key to its data key, read once from a snapshot's plot definition into an
 * immutable dictionary, and resolves series keys through it.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.SyntaxStructure
{
    public class ChartValueSourceDataKeyReferenceCollection : ISyntaxExternalReferenceResolver<SeriesKey, DataDimensionKey>
    {
        private readonly ImmutableDictionary<SeriesKey, DataDimensionKey> _map;

        public ChartValueSourceDataKeyReferenceCollection(ChartStructure.Snapshot snapshot)
        {
            var map = ImmutableDictionary.CreateBuilder<SeriesKey, DataDimensionKey>();

            // Two series sharing a key make the builder's Add throw.
            foreach(var definition in snapshot.PlotDefinition.Series.Items)
                map.Add(definition.Key, definition.DataKey);

            _map = map.ToImmutable();
        }

        public DataDimensionKey ResolveReference(SeriesKey key)
        {
            return _map[key];
        }

        public bool ValidateReference(SeriesKey key)
        {
            // Returns true for any key; resolving an unmapped one throws KeyNotFoundException.
            return true;
        }
    }
}
