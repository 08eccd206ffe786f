using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Panels;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Elements;

/// <summary>
/// Draws the backgrounds of table cells. A cell draws nothing itself, so its background fills the
/// whole grid area it spans, even where its content is smaller.
/// </summary>
public static class TableRenderingModule
{
    public static IEnumerable<IRenderArtifact> RenderTableCells(Rectangle bounds, IMatrixInfoProvider info, IEnumerable<TableCellElement> cells)
    {
        foreach (var cell in cells)
        {
            if (cell.LayoutTag is not GridPanel.GridLayoutTag tag || tag.RowSpan == 0 || tag.ColumnSpan == 0)
            {
                continue;
            }

            var left = info.GetColumnLeft(tag.Column);
            var top = info.GetRowTop(tag.Row);
            var area = new Rectangle(
                bounds.Left + left,
                bounds.Top + top,
                info.GetColumnRight(tag.Column + tag.ColumnSpan - 1) - left,
                info.GetRowBottom(tag.Row + tag.RowSpan - 1) - top);
            yield return new RectangleArtifact(area, cell.ZOrder, new SolidColorBrush(cell.Background), Pen.Create(Colors.Transparent, 0), null);
        }
    }
}
