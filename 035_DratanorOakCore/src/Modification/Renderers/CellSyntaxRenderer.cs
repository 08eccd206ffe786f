/*
 * Builds a table cell element for a cell syntax node. The resolved fill becomes its background and
 * the node's single rendered child becomes its content. A grid layout tag carries the annotation's
 * column, row and spans so the enclosing grid panel can place the cell.
 */
using Dratanor.Elements;
using Dratanor.Elements.Controls;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Grunt.Chromatics;
using Dratanor.Elements.Panels;

namespace Dratanor.Oak.Core.Modification.Renderers;

public sealed class CellSyntaxRenderer : IModifierSyntaxNodeRenderer<CellSyntaxAnnotation>{
    public static Element? Render(ISyntaxNodePath path, CellSyntaxAnnotation annotation, IModifierSyntaxNodeChildRenderer childRenderer, ISyntaxPropertyResolver properties){
        var fill = properties.ResolveValue<Color, FillProperty>(path);
        var child = childRenderer.RenderToSingleChild();

        // The tag arguments go in column, row, column-span, row-span order, so swapping any pair
        // would place or size the cell on the wrong axis.
        return TableCellElement.Create(path)
            .WithBackground(fill)
            .WithChild(child)
            .WithLayoutTag(new GridPanel.GridLayoutTag(annotation.ColumnIndex, annotation.RowIndex, annotation.ColumnSpan, annotation.RowSpan));
    }
}
