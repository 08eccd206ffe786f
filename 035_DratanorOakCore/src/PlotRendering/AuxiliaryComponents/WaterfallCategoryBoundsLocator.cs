/*
 * Answers edge queries for waterfall categories from a WaterfallValuePointContainer, so that
 * connectors can attach to the sides of the bars. Each public getter looks up a category by index
 * through one shared helper and returns one edge of the bounds of that category's first bar. It
 * returns null when the category index is unknown or the category has no bars. Instances are
 * created only through CreateFrom.
 */
using Dratanor.Library.Geometry;
using System.Linq;

namespace Dratanor.Oak.Core.PlotRendering.AuxiliaryComponents
{
    public sealed class WaterfallCategoryBoundsLocator : ICategoryBoundsLocator
    {
        private readonly WaterfallValuePointContainer _valuePoints;

        public static WaterfallCategoryBoundsLocator CreateFrom(WaterfallValuePointContainer valuePoints)
        {
            return new WaterfallCategoryBoundsLocator(valuePoints);
        }

        private WaterfallCategoryBoundsLocator(WaterfallValuePointContainer valuePoints)
        {
            _valuePoints = valuePoints;
        }

        /// <summary>
        /// Matches on CategoryIndex, not on list position, and uses only the first value, so a
        /// category with several bars reports the bounds of the first one alone.
        /// </summary>
        private Rectangle? GetFirstSeriesBoundsByCategoryIndex(int categoryIndex)
        {
            CategoryData<BarPoint>? valuePointData = _valuePoints.Categories.FirstOrDefault(x => x.CategoryIndex == categoryIndex);
            if (valuePointData is null)
                return null;
            return valuePointData.Values.FirstOrDefault()?.Bounds;
        }

        public double? GetBottomBoundsByCategoryIndex(int categoryIndex)
        {
            Rectangle? bounds = GetFirstSeriesBoundsByCategoryIndex(categoryIndex);
            if (bounds is null)
                return null;
            return bounds.Value.Bottom;
        }

        public double? GetLeftBoundsByCategoryIndex(int categoryIndex)
        {
            Rectangle? bounds = GetFirstSeriesBoundsByCategoryIndex(categoryIndex);
            if (bounds is null)
                return null;
            return bounds.Value.Left;
        }

        public double? GetRightBoundsByCategoryIndex(int categoryIndex)
        {
            Rectangle? bounds = GetFirstSeriesBoundsByCategoryIndex(categoryIndex);
            if (bounds is null)
                return null;
            return bounds.Value.Right;
        }

        public double? GetTopBoundsByCategoryIndex(int categoryIndex)
        {
            Rectangle? bounds = GetFirstSeriesBoundsByCategoryIndex(categoryIndex);
            if (bounds is null)
                return null;
            return bounds.Value.Top;
        }
    }
}
