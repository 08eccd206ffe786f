/*
 * Stores clustered value points in an inner ValuePointContainer fixed to category ordering. It
 * keeps its own arrange map, so the exposed ArrangeMap is this field rather than the inner
 * container's. Labels reach the map through ApplyLabelMapChange.
 */
namespace Dratanor.Oak.Core.PlotRendering;

public sealed class ValuePointContainerClustered<TPoint> : IValuePointContainer<TPoint>
    where TPoint : IValuePoint
{
    private IPlotArrangeMap _labels = PlotArrangeMap.Empty;
    private readonly ValuePointContainer<TPoint> _valuePointContainer = new(ValuePointOrderingMode.Category);

    public IPlotArrangeMap ArrangeMap => _labels;
    public IEnumerable<CategoryData<TPoint>> Categories => _valuePointContainer.Categories;
    public IEnumerable<SeriesData<TPoint>> Series => _valuePointContainer.Series;

    public void Add(Mapping.LabelMapElement label)
    {
        ApplyLabelMapChange(x => x.Add(label));
    }

    public void Add(TPoint valuePoint)
    {
        _valuePointContainer.Add(valuePoint);
    }

    public void ApplyLabelMapChange(Func<IPlotArrangeMap, IPlotArrangeMap> change)
    {
        _labels = change(_labels);
    }
}
