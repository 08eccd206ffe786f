/*
 * Accepts any node inside the cell whose structure key equals the given one, by looking up the
 * closest cell annotation on the path.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class CellSelector : ISyntaxNodeSelector
    {
        private readonly CellStructureKey _cellKey;

        public CellSelector(CellStructureKey cellKey)
        {
            _cellKey = cellKey;
        }

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            // Nodes with no cell annotation on their path are rejected.
            var annotation = path.GetClosestAnnotationOfType<CellSyntaxAnnotation>();

            if (!annotation.HasValue)
                return false;

            return _cellKey == annotation.Value.StructureKey;
        }
    }
}
