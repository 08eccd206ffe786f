/*
 * Looks up the edges of a category's area by its index. Each side is returned as a nullable
 * double, so callers must handle a missing edge.
 */
namespace Dratanor.Oak.Core.PlotRendering.AuxiliaryComponents;

public interface ICategoryBoundsLocator
{
    double? GetBottomBoundsByCategoryIndex(int categoryIndex);

    double? GetLeftBoundsByCategoryIndex(int categoryIndex);

    double? GetRightBoundsByCategoryIndex(int categoryIndex);

    double? GetTopBoundsByCategoryIndex(int categoryIndex);
}
