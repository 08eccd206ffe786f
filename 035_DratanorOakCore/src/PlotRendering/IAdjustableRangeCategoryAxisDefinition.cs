/*
 * Category axis definition that reports a category index range; either end of the range may be
 * null.
 */
namespace Dratanor.Oak.Core.PlotRendering;


public interface IAdjustableRangeCategoryAxisDefinition : ICategoryAxisDefinition
{
    (int? min, int? max) GetMinAndMaxCategoryIndexInRange();
}
