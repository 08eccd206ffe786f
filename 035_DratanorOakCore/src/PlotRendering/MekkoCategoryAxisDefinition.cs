/*
 * Builds a MekkoCategoryAxis whose category widths come from explicit values or, where a value is
 * NaN, from that category's data. The widths are accumulated, scaled to the extent of the plot
 * matrix along the vector's direction, and handed to the axis as offsets from the first row or
 * column edge.
 */
using System.Collections.Immutable;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Elements;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class MekkoCategoryAxisDefinition(ImmutableArray<double> categoryValues) : ICategoryAxisDefinition
{
    public ImmutableArray<double> CategoryValues { get; } = categoryValues;
    public ImmutableArray<ChartLabel> Labels { get; }

    /// <summary>
    /// Yields nothing when the count differs from the plot vector's categories. A NaN entry is
    /// replaced by the sum of that category's data points, with null points counted as 0.
    /// </summary>
    private IEnumerable<double> CalculateCategoryWidths(ICategoricalPlotVector plotVector)
    {
        if (CategoryValues.Length != plotVector.Categories.Length)
        {
            yield break;
        }

        for (var i = 0; i < CategoryValues.Length; i++)
        {
            if (!double.IsNaN(CategoryValues[i]))
            {
                yield return CategoryValues[i];
            }
            else
            {
                var total = plotVector.Categories[i].DataPoints.Sum(x => x.DataPoint ?? 0);
                yield return total;
            }
        }
    }

    /// <summary>
    /// Horizontal vectors measure from the left of the first column to the right of the last, and
    /// vertical ones from the top of the first row to the bottom of the last; any other vector type
    /// throws.
    /// </summary>
    private static double GetSize(ICategoricalPlotVector plotVector, IMatrixInfoProvider info)
    {
        var result = plotVector switch
        {
            PlotVectorHorizontal => info.GetColumnRight(info.ColumnCount - 1) - info.GetColumnLeft(0),
            PlotVectorVertical => info.GetRowBottom(info.RowCount - 1) - info.GetRowTop(0),
            _ => throw new NotSupportedException()
        };

        return result;
    }

    #region ICategoryAxisDefinition Members

    public ICategoryAxis CreateAxis(ICategoricalPlotVector plotVector, IMatrixInfoProvider info)
    {
        // Absolute values make negative widths count as positive. For widths 2, NaN (data 3 and 1)
        // and -4, the running totals reach 2, 6 and 10; over a 500-wide plot the resolution is 50,
        // giving offsets 100, 300 and 500.
        var cumulatives = CalculateCategoryWidths(plotVector).Scan(0.0, (a, x) => a + Math.Abs(x));
        var leftEdge = plotVector is PlotVectorVertical ? info.GetRowTop(0) : info.GetColumnLeft(0);
        var total = cumulatives.Last();
        
        var totalWidth = GetSize(plotVector, info);
        var resolution = totalWidth / total;

        return new MekkoCategoryAxis(cumulatives.Select(x => x * resolution).ToImmutableArray(), plotVector.CategoryAxis?.Labels ?? [], leftEdge);
    }

    #endregion
}
