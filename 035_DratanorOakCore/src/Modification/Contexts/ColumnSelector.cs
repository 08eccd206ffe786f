/*
 * Accepts nodes whose path yields a column key equal to the stored key.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class ColumnSelector : ISyntaxNodeSelector
    {
        private readonly StructureDimensionKey _key;

        public ColumnSelector(StructureDimensionKey key)
        {
            _key = key;
        }

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            // The equality test is the whole check; no cell annotation is required beforehand,
            // unlike the cell-based selectors.
            var columnKey = path.GetColumnKey();

            return columnKey == _key;
        }
    }
}
