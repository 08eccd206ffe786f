/*
 * Accepts a node by running the wrapped selector on the cell directly above it. A horizontal
 * border looks one row above its gap index in the parent's cells; any other node first climbs to
 * its closest cell and looks one row above that cell's row. When no such cell is found, the node
 * is rejected without calling the wrapped selector.
 */
using System;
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
    public sealed class NorthCellSelector : ISyntaxNodeSelector
    {
        private readonly ISyntaxNodeSelector _innerSelector;

        public NorthCellSelector(ISyntaxNodeSelector innerSelector)
        {
            _innerSelector = innerSelector ?? throw new ArgumentNullException(nameof(innerSelector));
        }

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            if (path.Current.Annotation is HorizontalBorderSyntaxAnnotation syntaxAnnotation)
            {
                // Gap 0 has no row above and is rejected; a border at gap 3 hands row 2 of its
                // column to the wrapped selector.
                if (syntaxAnnotation.RowGapIndex != 0 &&
                    path.Parent.HasValue &&
                    path.Parent.Value.GetCellChildAtIndex(syntaxAnnotation.ColumnIndex, syntaxAnnotation.RowGapIndex - 1) is ISyntaxNodePath upperCellPath)
                {
                    return _innerSelector.Accepts(upperCellPath, ambientContext, propertyResolver);
                }
            }
            else
            {
                var cellPathOption = path.GetClosest<CellSyntaxAnnotation>();
                if (cellPathOption.HasValue &&
                    cellPathOption.Value.Current.Annotation is CellSyntaxAnnotation cellSyntaxAnnotation &&
                    cellPathOption.Value.Parent.HasValue &&
                    cellPathOption.Value.Parent.Value.GetCellChildAtIndex(cellSyntaxAnnotation.ColumnIndex, cellSyntaxAnnotation.RowIndex - 1) is ISyntaxNodePath parentUpperCellPath)
                {
                    return _innerSelector.Accepts(parentUpperCellPath, ambientContext, propertyResolver);
                }
            }

            return false;
        }
    }
}
