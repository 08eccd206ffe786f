/*
 * Maps each chart category's structure key to its data key, read once from a snapshot into an
 * immutable dictionary, and resolves structure keys through it.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure
{
    public class ChartStructureDataKeyReferenceCollection : ISyntaxExternalReferenceResolver<StructureDimensionKey, DataDimensionKey>
    {
        private readonly ImmutableDictionary<StructureDimensionKey, DataDimensionKey> _map;
        
        public ChartStructureDataKeyReferenceCollection(ChartStructure.Snapshot snapshot)
        {
            var map = ImmutableDictionary.CreateBuilder<StructureDimensionKey, DataDimensionKey>();

            // The builder's Add throws on a repeated structure key, so the snapshot's categories
            // must have distinct keys.
            foreach(var category in snapshot.Categories.Categories)
                map.Add(category.StructureKey, category.DataKey);

            _map = map.ToImmutable();
        }
        
        public DataDimensionKey ResolveReference(StructureDimensionKey key)
        {
            return _map[key];
        }

        public bool ValidateReference(StructureDimensionKey key)
        {
            // Every key passes here, even one absent from the map, for which ResolveReference's
            // indexer throws KeyNotFoundException.
            return true;
        }
    }
}
