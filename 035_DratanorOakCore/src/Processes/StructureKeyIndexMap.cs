/*
 * Resolves structure dimension keys to their numeric positions, using separate two-way
 * dictionaries for rows and for columns.
 */
using Dratanor.Library.Collections.Immutable;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Processes
{
    public sealed class StructureKeyIndexMap
    {
        public StructureKeyIndexMap(ImmutableTwoWayDictionary<StructureDimensionKey, int> rowKeyToIndexMap,
            ImmutableTwoWayDictionary<StructureDimensionKey, int> columnKeyToIndexMap)
        {
            RowKeyToIndexMap = rowKeyToIndexMap;
            ColumnKeyToIndexMap = columnKeyToIndexMap;
        }

        public ImmutableTwoWayDictionary<StructureDimensionKey, int> ColumnKeyToIndexMap { get; }
        public ImmutableTwoWayDictionary<StructureDimensionKey, int> RowKeyToIndexMap { get; }

        /// <summary>
        /// Columns are searched before rows, so a key found in both maps yields its column index.
        /// When the key is in neither map, index is -1 and the method returns false.
        /// </summary>
        public bool TryGetByKey(StructureDimensionKey key, out int index)
        {
            if (ColumnKeyToIndexMap.TryGetByKey(key, out index))
            {
                return true;
            }

            if (RowKeyToIndexMap.TryGetByKey(key, out index))
            {
                return true;
            }

            index = -1;
            return false;
        }
    }
}
