/*
 * Sums the values of chart data points and skips points whose value is null, so an empty or
 * all-null array gives 0.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering;

[SuppressMessage("Design", "RCS1224:Make method an extension method.")]
public static class ChartDataPointExtensions
{
    public static double CalculateNetValue(this ChartDataPoint[] input)
    {
        return input
            .Where(x => x.DataPoint.HasValue)
            .Sum(x => x.DataPoint!.Value);
    }
}
