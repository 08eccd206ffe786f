using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Plotting;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.PlotRendering
{
    /// <summary>
    /// Maps category indices to the positions computed for the axis; any entry of CategoryPositions
    /// may be null.
    /// </summary>
    public sealed class CategoryAxis(PlotVectorCategoryStreaks streaks, AxisPositioningResult axisPositioningResult) : ICategoryAxis, IMajorTickAxis
    {
        public AxisPositioningResult AxisPositioningResult { get; } = axisPositioningResult;
        public PlotVectorCategoryStreaks Streaks { get; } = streaks ?? throw new ArgumentNullException(nameof(streaks));

        /// <summary>
        /// Returns the end position of a category at the supplied index.
        /// </summary>
        public double? GetCategoryEnd(int index)
        {
            // No range check here, so an index outside CategoryPositions throws, whereas
            // GetPosition returns null.
            return AxisPositioningResult.CategoryPositions[index]?.End;
        }

        /// <summary>
        /// Returns the start position of a category at the supplied index.
        /// </summary>
        public double? GetCategoryStart(int index)
        {
            return AxisPositioningResult.CategoryPositions[index]?.Start;
        }

        /// <summary>
        /// Returns a cell for the category at the supplied index.
        /// </summary>
        /// <param name="index">The index of the item for which to retrieve a cell.</param>
        /// <returns>A <see cref="CategoryAxisCell"/> that represents the cell for the given index.</returns>
        public CategoryAxisCell? GetCell(int index)
        {
            // A null slot gives no cell rather than an empty one.
            var cell = AxisPositioningResult.CategoryPositions[index];
            if (cell == null) return null;
            return new CategoryAxisCell(cell.Value.Start, cell.Value.End);
        }

        public double? GetClampedPosition(int index)
        {
            // The index is forced into range, but a null entry at the clamped index still gives
            // null.
            index = MathUtility.Clamp(index, 0, AxisPositioningResult.CategoryPositions.Length - 1);
            return GetPosition(index);
        }

        public IEnumerable<Tick> GetGridlines()
        {
            // Null tick positions are dropped before numbering, so a Tick's index counts only
            // present positions, not its original slot.
            return AxisPositioningResult.TickmarkPositions.ExceptNulls().Select((o, i) => new Tick(i, o));
        }

        public IEnumerable<Tick> GetMajorTickmarks()
        {
            // Same ticks as the gridlines.
            return AxisPositioningResult.TickmarkPositions.ExceptNulls().Select((o, i) => new Tick(i, o));
        }

        /// <summary>
        /// Returns the position of the category at the supplied index.
        /// </summary>
        public double? GetPosition(int index)
        {
            if (index < 0 || index >= AxisPositioningResult.CategoryPositions.Length)
                return null;

            return AxisPositioningResult.CategoryPositions[index]?.Position;
        }

        /// <summary>
        /// Returns an un-clipped position for the category at the supplied index.
        /// </summary>
        /// <param name="index">The index of the item for which to retrieve a position.</param>
        /// <returns>A <see cref="ClippedPosition"/> that represents the un-clipped position for given index.</returns>
        public ClippedPosition? GetUnclippedPosition(int index)
        {
            var position = GetPosition(index);
            return position == null ? null : new ClippedPosition(position.Value, ClippingLocation.None);
        }

        /// <summary>
        /// returns the index of the nearest category at the supplied position.
        /// </summary>
        public double GetValueFromPosition(double position)
        {
            // Positions at or before the first present category's start map to 0. If the array is
            // non-empty but every entry is null, First throws.
            if (AxisPositioningResult.CategoryPositions.Any() && position <= AxisPositioningResult.CategoryPositions.ExceptNulls().First().Start)
                return 0;

            // The first cell containing the position wins, so a shared boundary goes to the lower
            // index.
            for (var index = 0; index < AxisPositioningResult.CategoryPositions.Length; index++)
            {
                var cell = AxisPositioningResult.CategoryPositions[index];
                if (cell != null && position >= cell.Value.Start && position <= cell.Value.End)
                    return index;
            }

            // Return the category count when position is not within any category.
            return AxisPositioningResult.CategoryPositions.Length;
        }
    }
}
