/*
 * Holds value points grouped by category and by series, along with an arrange map. The map is
 * changed by passing a function from the old map to the new one.
 */
namespace Dratanor.Oak.Core.PlotRendering;

public interface IValuePointContainer<TPoint> where TPoint : IValuePoint
{
    IPlotArrangeMap ArrangeMap { get; }

    IEnumerable<CategoryData<TPoint>> Categories { get; }

    IEnumerable<SeriesData<TPoint>> Series { get; }

    void ApplyLabelMapChange(Func<IPlotArrangeMap, IPlotArrangeMap> change);
}
