using System.Collections.Immutable;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering.Axes;

/// <summary>
/// The length, in pixels, that a break's mark takes on the value axis.
/// </summary>
public static class AxisBreakSizeCalculator
{
    /// <summary>
    /// The mark's length, as a legacy break has it.
    /// </summary>
    private const double c_defaultSize = 25;

    /// <summary>
    /// The most of the value axis that a mark may take, so that a small chart keeps room for its bars.
    /// </summary>
    private const double c_maximumAxisShare = 0.1;

    /// <summary>
    /// The mark's length on a value space (scatter) axis.
    /// </summary>
    public static double DefaultValueSpaceSize() => c_defaultSize;

    /// <summary>
    /// The mark's length on a categorical plot's value axis: the default length, but no more than a tenth of the cell
    /// area along the value axis (its height when the chart runs horizontally, its width when it runs vertically).
    /// </summary>
    public static double CalculateMinimumSize(IMatrixInfoProvider matrixInfoProvider, ImmutableArray<Category> categories, ModableAxisBreak axisBreak, ChartDirection chartDirection)
    {
        if (matrixInfoProvider.RowCount == 0 || matrixInfoProvider.ColumnCount == 0)
            return c_defaultSize;

        var axisLength = chartDirection == ChartDirection.Horizontal
            ? matrixInfoProvider.GetRowBottom(matrixInfoProvider.RowCount - 1) - matrixInfoProvider.GetRowTop(0)
            : matrixInfoProvider.GetColumnRight(matrixInfoProvider.ColumnCount - 1) - matrixInfoProvider.GetColumnLeft(0);

        return Math.Min(c_defaultSize, Math.Abs(axisLength) * c_maximumAxisShare);
    }
}
