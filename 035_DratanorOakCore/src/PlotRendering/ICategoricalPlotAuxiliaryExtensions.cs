/*
 * Extensions for categorical auxiliaries: how many category steps an auxiliary spans in either
 * direction, and the sum of one category's data points.
 */
using Dratanor.Foundation;
using Dratanor.Library;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.PlotRendering;

public static class ICategoricalPlotAuxiliaryExtensions
{
    /// <summary>
    /// The result does not depend on direction: from 5 to 2 and from 2 to 5 both give 3, and equal
    /// indices give 0.
    /// </summary>
    public static int Span(this ICategoricalPlotAuxiliary auxiliary)
    {
        var (from, to) = MathUtility.MinMax(auxiliary.FromCategoryIndex, auxiliary.ToCategoryIndex);
        return to - from;
    }

    /// <summary>
    /// Null data points are skipped, and a category with no values sums to 0.
    /// </summary>
    private static double SumDataPoints(ImmutableArray<Category> categories, int index)
    {
        return categories[index].DataPoints
               .Select(x => x.DataPoint)
               .ExceptNulls()
               .DefaultIfEmpty(0)
               .Sum();
    }
}
