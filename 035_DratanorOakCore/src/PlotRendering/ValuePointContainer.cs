/*
 * Collects value points into two linked lists, one per series and one per category, each kept
 * sorted ascending by index. Add files every point into both lists, creating the series or
 * category entry on first use. The ordering mode is handed to every SeriesData it creates. The
 * arrange map is replaced as a whole through a caller-supplied function.
 */
namespace Dratanor.Oak.Core.PlotRendering;

public sealed class ValuePointContainer<T> : IValuePointContainer<T>
    where T : IValuePoint
{
    private readonly ValuePointOrderingMode order;
    private readonly LinkedList<CategoryData<T>> _categories = new();
    private readonly LinkedList<SeriesData<T>> _series = new();

    public ValuePointContainer(ValuePointOrderingMode order)
    {
        this.order = order;
    }

    public IPlotArrangeMap ArrangeMap { get; private set; } = PlotArrangeMap.Empty;

    public IEnumerable<CategoryData<T>> Categories { get => _categories; }
    public IEnumerable<SeriesData<T>> Series { get => _series; }

    /// <summary>
    /// Walks back from the tail, so points arriving in ascending category order find their slot at
    /// once. Example: with categories 1 and 3, index 2 stops at 1 and is inserted after it, while
    /// index 0 walks past the head and is added first.
    /// </summary>
    private CategoryData<T> GetOrCreateCategory(T valuePoint)
    {
        var targetIndex = valuePoint.CategoryIndex;
        var node = _categories.Last;
        while (node != null && node.Value.CategoryIndex > targetIndex)
        {
            node = node.Previous;
        }

        if (node == null)
        {
            var data = new CategoryData<T>(targetIndex);
            _categories.AddFirst(data);
            return data;
        }
        else if (node.Value.CategoryIndex == targetIndex)
        {
            return node.Value;
        }
        else
        {
            var data = new CategoryData<T>(targetIndex);
            _categories.AddAfter(node, data);
            return data;
        }
    }

    /// <summary>
    /// Same tail-first sorted insertion as GetOrCreateCategory, keyed on SeriesIndex.
    /// </summary>
    private SeriesData<T> GetOrCreateSeries(T valuePoint)
    {
        var targetIndex = valuePoint.SeriesIndex;
        var node = _series.Last;
        while (node != null && node.Value.SeriesIndex > targetIndex)
        {
            node = node.Previous;
        }

        if (node == null)
        {
            var data = new SeriesData<T>(targetIndex, order);
            _series.AddFirst(data);
            return data;
        }
        else if (node.Value.SeriesIndex == targetIndex)
        {
            return node.Value;
        }
        else
        {
            var data = new SeriesData<T>(targetIndex, order);
            _series.AddAfter(node, data);
            return data;
        }
    }

    public void Add(T valuePoint)
    {
        var seriesData = GetOrCreateSeries(valuePoint);
        var categoryData = GetOrCreateCategory(valuePoint);
        seriesData.Add(valuePoint);
        categoryData.Add(valuePoint);
    }

    public void ApplyLabelMapChange(Func<IPlotArrangeMap, IPlotArrangeMap> change)
    {
        ArrangeMap = change(ArrangeMap);
    }
}
