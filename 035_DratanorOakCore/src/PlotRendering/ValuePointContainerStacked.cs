/*
 * Stores stacked value points in an inner ValuePointContainer whose ordering mode the caller may
 * choose, with category ordering as the default. Categories and series are read straight from that
 * container. The arrange map is held here and updated only through ApplyLabelMapChange, including
 * for each added label.
 */
namespace Dratanor.Oak.Core.PlotRendering;

public sealed class ValuePointContainerStacked<TPoint> : IValuePointContainer<TPoint>
    where TPoint : IValuePoint
{
    private readonly ValuePointContainer<TPoint> _valuePointContainer;
    private IPlotArrangeMap _arrangeMap = PlotArrangeMap.Empty;

    public ValuePointContainerStacked(ValuePointOrderingMode orderingMode = ValuePointOrderingMode.Category)
    {
        _valuePointContainer = new ValuePointContainer<TPoint>(orderingMode);
    }

    public IPlotArrangeMap ArrangeMap => _arrangeMap;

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
        _arrangeMap = change(_arrangeMap);
    }
}
