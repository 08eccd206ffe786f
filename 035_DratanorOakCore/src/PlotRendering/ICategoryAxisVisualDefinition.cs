/*
 * Contract for building a category axis visual.
 */
namespace Dratanor.Oak.Core.PlotRendering
{
    public interface ICategoryAxisVisualDefinition
    {
        ICategoryAxisVisual CreateCategoryAxisVisual();
    }
}
