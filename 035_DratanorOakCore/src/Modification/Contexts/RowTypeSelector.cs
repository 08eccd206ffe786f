/*
 * Matches a node inside a table cell when the nearest cell annotation on its path has a row type
 * equal to the given dimension type. Nodes outside any cell are rejected.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class RowTypeSelector : ISyntaxNodeSelector
    {
        #region Fields
        private readonly DimensionType _dimensionType;
        #endregion Fields

        #region Constructors

        public RowTypeSelector(DimensionType dimensionType)
        {
            _dimensionType = dimensionType;
        }
        #endregion Constructors

        #region ISyntaxNodeSelector

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            // The closest cell is used, so text and runs nested in a cell take on that cell's row
            // type and match with it.
            var nodePath = path.GetClosestAnnotationOfType<CellSyntaxAnnotation>();
            if (nodePath.HasValue)
            {
                return nodePath.Value.RowType == _dimensionType;
            }

            return false;
        }

        #endregion ISyntaxNodeSelector
    }
}
