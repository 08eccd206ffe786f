
/*
 * Contract for building the visual of a given value axis.
 */
namespace Dratanor.Oak.Core.PlotRendering
{
    public interface IValueAxisVisualDefinition
    {
        IValueAxisVisual CreateValueAxisVisual(IValueAxis valueAxis);
    }
}
