/*
 * Keeps one series' value points in a linked list sorted by the ordering mode's comparer,
 * inserting each new point at its place.
 */
namespace Dratanor.Oak.Core.PlotRendering;

public sealed class SeriesData<T> where T : IValuePoint
{
    public SeriesData(int seriesIndex, ValuePointOrderingMode orderingMode)
    {
        SeriesIndex = seriesIndex;
        _valuePointComparer = new ValuePointComparer(orderingMode);
    }

    public int SeriesIndex { get; }

    public IEnumerable<T> Values => _values;

    public void Add(T valuePoint)
    {
        // Walks back from the tail past every point that outranks the new one. Points that arrive
        // already in order cost one comparison each.
        var item = _values.Last;

        while (item != null && _valuePointComparer.HasHigherOrder(item.Value, valuePoint))
        {
            item = item.Previous;
        }

        if (item is null)
        {
            _values.AddFirst(valuePoint);
        }
        else
        {
            // Rejects the point when the neighbour it would follow has the same category index.
            if (item.Value.CategoryIndex == valuePoint.CategoryIndex)
            {
                throw new InvalidOperationException($"The category index already exists [{valuePoint.CategoryIndex}]");
            }

            _values.AddAfter(item, valuePoint);
        }
    }

    private readonly ValuePointComparer _valuePointComparer;

    private readonly LinkedList<T> _values = new();
}
