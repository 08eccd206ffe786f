/*
 * Where a plot definition button is placed: right, bottom, or no position.
 */
namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    public enum PlotDefinitionButtonPosition
    {
        Right,
        Bottom,
        None
    }
}
