/*
 * Turns one category's area points into label data, producing one SeriesLabelData for each pair of
 * neighbouring points. Each item holds an optional label, a rectangle and a solid brush taken from
 * the current point's background. The horizontal and vertical mappers mirror each other: the
 * horizontal one works from the Y values of neighbouring points and the column width, and the
 * vertical one from their X values and the row height. Private helpers choose the anchor and the
 * bounds by whether the point's category is the first, the last or one in between. Both mappers
 * are lazy iterators, so none of the work runs until the result is enumerated.
 */
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

public static class AreaSeriesLabelModule
{
    public static IEnumerable<SeriesLabelData> MapLabelsHorizontal(CategoryData<AreaPoint> categoryData,
        IMatrixInfoProvider info)
    {
        // The values are materialized so the loop can index a point's predecessor. Fewer than two
        // points yields nothing, because every item needs a previous point.
        ImmutableArray<AreaPoint> values = categoryData.Values.ToImmutableArray();
        if (values.Length < 2)
        {
            yield break;
        }

        int lastCategoryIndex = info.ColumnCount - 1;
        double columnWidth = GetWidth(categoryData.CategoryIndex, info);
        // The loop starts at 1 because item i pairs point i with point i-1, so n points give n-1
        // items.
        for (int i = 1; i < values.Length; i++)
        {
            AreaPoint currentPoint = values[i];
            double previousY = values[i - 1].Location.Y;
            double y = currentPoint.Location.Y;
            // The label sits at the current X, halfway between the two Y values. For example, y=40
            // and previousY=100 give 40+30=70.
            Point midPoint = new(currentPoint.Location.X, currentPoint.Location.Y + ((previousY - y) / 2));
            HorizontalAnchorPoint anchor = ToHorizontalAnchor(currentPoint.CategoryIndex, lastCategoryIndex);

            // This is a zero-width rectangle spanning both Y values at the current X, and
            // AdjustBounds then gives it a width.
            Rectangle bounds = Rectangle.From([currentPoint.Location, new Point(currentPoint.Location.X, previousY)]);
            bounds = AdjustBounds(bounds, currentPoint.CategoryIndex, lastCategoryIndex, columnWidth);

            LabelMapElement? seriesLabel = null;
            // A manual relative placement offsets the label from the midpoint but anchors it to
            // the point itself. A point without a label still yields an item, with a null label.
            if (currentPoint.Label?.LabelPlacement is LabelPlacementManualRelative manual)
            {
                LabelMapElement labelMapElement = LabelMapElement.Create(currentPoint.Label, midPoint + manual.Offset);
                LabelAnchoring anchoring = LabelAnchoring.Create(currentPoint.Location, labelMapElement.Bounds, false);
                seriesLabel = labelMapElement.WithAnchoring(anchoring).InjectBackgroundFill(currentPoint.Style.Background);
            }
            else if (currentPoint.Label is not null)
            {
                seriesLabel = LabelMapElementModule.CreateHorizontalNonManualSeriesLabel(midPoint, currentPoint.Label, anchor);
            }

            SeriesLabelData toolTipData = new(seriesLabel, bounds, new SolidColorBrush(currentPoint.Style.Background));
            yield return toolTipData;
        }
    }

    public static IEnumerable<SeriesLabelData> MapLabelsVertical(CategoryData<AreaPoint> categoryData,
        IMatrixInfoProvider info)
    {
        ImmutableArray<AreaPoint> values = categoryData.Values.ToImmutableArray();
        if (values.Length < 2)
        {
            yield break;
        }

        int lastCategoryIndex = info.RowCount - 1;
        // The category index is passed to GetHeight, which reads it as a row index.
        double columnHeight = GetHeight(categoryData.CategoryIndex, info);
        for (int i = 1; i < values.Length; i++)
        {
            AreaPoint currentPoint = values[i];
            double previousX = values[i - 1].Location.X;
            double x = currentPoint.Location.X;
            // The midpoint lies between the two X values at the current Y. For example, x=20 and
            // previousX=80 give 20+30=50.
            Point midPoint = new((x + ((previousX - x) / 2)), (currentPoint.Location.Y));

            VerticalAnchorPoint anchor =
                ToVerticalAnchorPointForVerticalAreaLabel(currentPoint.CategoryIndex, lastCategoryIndex);

            // The bounds here are a zero-size rectangle at the midpoint, shifted for the first and
            // last categories.
            Rectangle bounds = GetVerticalAreaLabelBounds(midPoint, currentPoint.CategoryIndex, lastCategoryIndex,
                columnHeight);

            LabelMapElement? seriesLabel = null;
            if (currentPoint.Label?.LabelPlacement is LabelPlacementManualRelative manual)
            {
                LabelMapElement labelMapElement = LabelMapElement.Create(currentPoint.Label, midPoint + manual.Offset);
                LabelAnchoring anchoring = LabelAnchoring.Create(currentPoint.Location, labelMapElement.Bounds, false);
                seriesLabel = labelMapElement.WithAnchoring(anchoring).InjectBackgroundFill(currentPoint.Style.Background);
            }
            else if (currentPoint.Label is not null)
            {
                seriesLabel = LabelMapElementModule.CreateVerticalNonManualSeriesLabel(midPoint, currentPoint.Label, anchor);
            }

            SeriesLabelData toolTipData = new(seriesLabel, bounds, new SolidColorBrush(currentPoint.Style.Background));
            yield return toolTipData;
        }
    }

    /// <summary>
    /// Widths for a point with Left=100 and columnWidth=40: the first category spans 100..120, the
    /// last spans 80..100, and any other category spans a full column from 80 to 120. The
    /// first-category check runs first, so with a single category (lastCategoryIndex 0) that case
    /// wins.
    /// </summary>
    private static Rectangle AdjustBounds(Rectangle bounds, int categoryIndex, int lastCategoryIndex, double columnWidth)
    {
        if (categoryIndex == 0)
        {
            return new Rectangle(bounds.Left, bounds.Top, columnWidth / 2, bounds.Height);
        }

        if (categoryIndex == lastCategoryIndex)
        {
            return new Rectangle(bounds.Left - (columnWidth / 2), bounds.Top, columnWidth / 2, bounds.Height);
        }

        return new Rectangle(bounds.Left - (columnWidth / 2), bounds.Top, columnWidth, bounds.Height);
    }

    private static double GetHeight(int columnIndex, IMatrixInfoProvider info)
    {
        double top = info.GetRowTop(columnIndex);
        double bottom = info.GetRowBottom(columnIndex);
        return bottom - top;
    }

    /// <summary>
    /// Only the position changes: the first category moves half a row down, the last moves half a
    /// row up, and the size stays zero.
    /// </summary>
    private static Rectangle GetVerticalAreaLabelBounds(Point labelPoint, int categoryIndex, int lastCategoryIndex,
        double columnHeight)
    {
        if (IsFirstCategory(categoryIndex))
        {
            return new Rectangle(labelPoint.X, labelPoint.Y + (columnHeight / 2), 0, 0);
        }

        if (IsLastCategory(categoryIndex, lastCategoryIndex))
        {
            return new Rectangle(labelPoint.X, labelPoint.Y - (columnHeight / 2), 0, 0);
        }

        return new Rectangle(labelPoint.X, labelPoint.Y, 0, 0);
    }

    private static double GetWidth(int columnIndex, IMatrixInfoProvider info)
    {
        double left = info.GetColumnLeft(columnIndex);
        double right = info.GetColumnRight(columnIndex);
        return right - left;
    }

    private static bool IsFirstCategory(int categoryIndex)
    {
        return categoryIndex == 0;
    }

    private static bool IsLastCategory(int categoryIndex, int lastCategoryIndex)
    {
        return categoryIndex == lastCategoryIndex;
    }

    /// <summary>
    /// The first category anchors Left, the last anchors Right, and the rest anchor Center. As in
    /// the bounds logic, index 0 takes priority when it is also the last index.
    /// </summary>
    private static HorizontalAnchorPoint ToHorizontalAnchor(int categoryIndex, int lastCategoryIndex)
    {
        if (categoryIndex == 0)
        {
            return HorizontalAnchorPoint.Left;
        }
        if (categoryIndex == lastCategoryIndex)
        {
            return HorizontalAnchorPoint.Right;
        }

        return HorizontalAnchorPoint.Center;
    }

    /// <summary>
    /// This is the vertical counterpart: the first category anchors Top, the last anchors Bottom,
    /// and the rest anchor Middle.
    /// </summary>
    private static VerticalAnchorPoint ToVerticalAnchorPointForVerticalAreaLabel(int categoryIndex,
        int lastCategoryIndex)
    {
        if (categoryIndex == 0)
        {
            return VerticalAnchorPoint.Top;
        }
        if (categoryIndex == lastCategoryIndex)
        {
            return VerticalAnchorPoint.Bottom;
        }

        return VerticalAnchorPoint.Middle;
    }
}
