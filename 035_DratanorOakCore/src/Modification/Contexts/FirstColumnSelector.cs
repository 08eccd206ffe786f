/*
 * Accepts nodes inside a cell in the zero-based column 0, found through the closest cell
 * annotation; nodes outside any cell are rejected.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class FirstColumnSelector : ISyntaxNodeSelector
    {
        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            var annotation = path.GetClosestAnnotationOfType<CellSyntaxAnnotation>();

            if (!annotation.HasValue)
                return false;

            return annotation.Value.ColumnIndex == 0;
        }
    }
}
