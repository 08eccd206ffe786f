/*
 * Holds a plot selection, and WithPlotSelection returns an IPlotObjectSelection for a given plot
 * selection.
 */
namespace Dratanor.Oak.Core.SelectionSystem;

public interface IPlotObjectSelection : IPageObjectSelection
{
    PlotSelection PlotSelection { get; }
    IPlotObjectSelection WithPlotSelection(PlotSelection plotSelection);
}
