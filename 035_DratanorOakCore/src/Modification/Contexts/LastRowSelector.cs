/*
 * Accepts a node lying inside a table cell whose row index is the last row of the closest
 * enclosing table; a node with no cell or no table above it is rejected.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using SyntaxAnnotation = Dratanor.Oak.Core.SyntaxStructure.Annotations.SyntaxAnnotation;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class LastRowSelector : ISyntaxNodeSelector
    {
        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            var annotation = path.GetClosestAnnotationOfType<CellSyntaxAnnotation>();
            var tableAnnotation = path.GetClosestAnnotationOfType<ITableStructuredObjectAnnotation>();

            if (!annotation.HasValue || !tableAnnotation.HasValue)
            {
                return false;
            }

            // A table with 6 rows gives 5, so only cells with RowIndex 5 pass; with no rows the
            // value is -1.
            var lastRowIndex = tableAnnotation.Value.Rows.Count - 1;
            return annotation.Value.RowIndex == lastRowIndex;
        }
    }
}
