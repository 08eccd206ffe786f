/*
 * Accepts nodes inside a cell whose column key is in a given set, letting one selector cover
 * several columns at once.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;
using System;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class ColumnsSelector : ISyntaxNodeSelector
    {
        private readonly ImmutableHashSet<StructureDimensionKey> _keys;

        public ColumnsSelector(ImmutableHashSet<StructureDimensionKey> keys)
        {
            // A null set is refused at construction; an empty set is allowed and then rejects
            // every node.
            _keys = keys ?? throw new ArgumentNullException(nameof(keys));
        }

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            var annotation = path.GetClosestAnnotationOfType<CellSyntaxAnnotation>();

            if (!annotation.HasValue)
                return false;

            // The column key is taken from the enclosing cell's structure key.
            return _keys.Contains(annotation.Value.StructureKey.ColumnKey);
        }
    }
}
