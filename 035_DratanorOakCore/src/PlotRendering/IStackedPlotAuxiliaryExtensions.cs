/*
 * Extension helpers that measure how many category steps a stacked auxiliary covers and total a
 * category's data points.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Oak.Core.Elements;

namespace Dratanor.Oak.Core.PlotRendering
{
	public static class IStackedPlotAuxiliaryExtensions
	{
		/// <summary>
		/// Subtracts the smaller index from the larger, so From 5 and To 2 give 3, the same as From
		/// 2 and To 5.
		/// </summary>
		public static int Span(this IStackedPlotAuxiliary auxiliary)
		{
			(int min, int max) = MathUtility.MinMax(auxiliary.FromCategoryIndex, auxiliary.ToCategoryIndex);
			return max - min;
		}

		/// <summary>
		/// Skips null data points and yields 0 when the category has none left.
		/// </summary>
		private static double SumDataPoints(ImmutableArray<Category> categories, int index)
		{
			return categories[index].DataPoints.Select(x => x.DataPoint).ExceptNulls().DefaultIfEmpty(0).Sum();
		}
	}
}
