/*
 * Accepts nodes inside a cell whose column dimension type equals the given type, found through the
 * closest cell annotation on the path.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class ColumnTypeSelector : ISyntaxNodeSelector
    {
        private readonly DimensionType _dimensionType;

        public ColumnTypeSelector(DimensionType dimensionType)
        {
            _dimensionType = dimensionType;
        }

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            // Without an enclosing cell there is no column type to compare, so the node is
            // rejected.
            var annotation = path.GetClosestAnnotationOfType<CellSyntaxAnnotation>();

            if (!annotation.HasValue)
                return false;

            return annotation.Value.ColumnType == _dimensionType;
        }
    }
}
