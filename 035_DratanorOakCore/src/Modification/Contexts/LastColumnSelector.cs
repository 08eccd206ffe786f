/*
 * Accepts a node lying inside a table cell whose column index is the table's last, using the
 * closest cell annotation and the closest table annotation above the node; without either, the
 * node is rejected.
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
    public sealed class LastColumnSelector : ISyntaxNodeSelector
    {
        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            var annotation = path.GetClosestAnnotationOfType<CellSyntaxAnnotation>();
            var tableAnnotation = path.GetClosestAnnotationOfType<ITableStructuredObjectAnnotation>();

            if (!annotation.HasValue || !tableAnnotation.HasValue)
            {
                return false;
            }

            // For a table with 4 columns this is 3; with no columns it is -1.
            var lastColumnIndex = tableAnnotation.Value.Columns.Count - 1;
            return annotation.Value.ColumnIndex == lastColumnIndex;
        }
    }
}
