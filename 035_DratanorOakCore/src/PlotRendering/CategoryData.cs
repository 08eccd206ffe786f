/*
 * Collects the value points of one category in a linked list kept in ascending series-index order,
 * and rejects a second point with an existing series index.
 */
namespace Dratanor.Oak.Core.PlotRendering
{
    public sealed class CategoryData<T>(int categoryIndex) where T : IValuePoint
    {
        private readonly LinkedList<T> _values = new LinkedList<T>();

        public int CategoryIndex { get; } = categoryIndex;
        public IEnumerable<T> Values => _values;

        public void Add(T valuePoint)
        {
            var seriesIndex = valuePoint.SeriesIndex;

            // Walk from the tail (highest series first) to keep us closer to the target.
            var current = _values.Last;
            // Steps back past every node with a higher index, so current stops at the last node
            // whose index is at most the new one.
            while (current is not null && current.Value.SeriesIndex > seriesIndex)
            {
                current = current.Previous;
            }

            if (current is null)
            {
                // Reached when the list is empty or every index is higher; with 2,5 present,
                // adding 1 puts it first.
                _values.AddFirst(valuePoint);
            }
            else
            {
                if (current.Value.SeriesIndex == seriesIndex)
                    throw new InvalidOperationException($"The series index already exists [{seriesIndex}]");
                // With 1,4 present, adding 3 gives 1,3,4.
                _values.AddAfter(current, valuePoint);
            }
        }
    }
}
