using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Tables;
using Dratanor.Library.Extensions;
namespace Dratanor.Oak.Core.Modules;

/// <summary>
/// This module contains functions that help determine dimension sizes for a table is some usage scenarios.
/// </summary>
public static class DimensionSizeModule
{
    /// <summary>
    /// Returns the dimension size buckets based on the dimension sizes.
    /// </summary>
    public static ImmutableDictionary<StructureDimensionKey, GridLength>
        GetDimensionSizes(ImmutableDictionary<DataDimensionKey, DimensionSize> dimensionSizes)
    {
        // Zero sizes are dropped, so a table with only hidden dimensions returns null here.
        var dimensionSizeMode = dimensionSizes.Values.FindDimensionSizeMode(dimensionSizes.Count);
        if (dimensionSizeMode == null)
            return ImmutableDictionary<StructureDimensionKey, GridLength>.Empty;

        // Every entry gets a star length, so the sizes become proportions of the mode rather than
        // absolute lengths.
        return dimensionSizes.ToImmutableDictionary(x => Structure.GenerateDeterministicStructureKey(x.Key),
            x => new GridLength(GetSizeBucketFromMode(x.Value.Size, dimensionSizeMode.Value), GridUnitType.Star));
    }

    /// <summary>
    /// Returns the size relative to the size mode.
    /// This implies that a size mode will be 1 in terms of scale, the rest of the sizes are snapped to the closest of
    /// 0.25, 0.5, 1, 2 or 4.
    /// </summary>
    public static double GetSizeBucketFromMode(double size, double sizeMode)
    {
        // Returning 1 for a non-positive mode avoids dividing by zero or by a negative number.
        if (size.IsCloseTo(sizeMode) || sizeMode.IsLessThanOrCloseTo(0))
            return 1;
        // For example, a size of 45 against a mode of 20 gives a ratio of 2.25, which snaps to the
        // 2 bucket.
        var ratio = size / sizeMode;

        return
            new[]
            {
                0.25,
                0.5,
                1,
                2,
                4
            }.MinByFast(bucket => Math.Abs(bucket - ratio))[0];
    }

    /// <summary>
    /// Returns the size that represents the mode of the sizes.
    /// The sizes are sorted and grouped into ranges of sizes within a tolerance of each other; the average of the
    /// longest range is returned. If no range holds more than one size, the median is returned.
    /// The solution removes 0s i.e. invisible columns.
    /// </summary>
    /// <param name="sizes">A collection of sizes.</param>
    /// <param name="lengthHint">A hint on the length of the sizes.</param>
    /// <returns>The mode size or null, if there are no valid sizes.</returns>
    public static double? FindDimensionSizeMode(this IEnumerable<DimensionSize> sizes, int lengthHint)
    {
        // Only positive sizes are kept, because zero marks an invisible column.
        var validSizes = new List<DimensionSize>(lengthHint); // lengthHint will be the maximum size of validSizes.
        foreach (var size in sizes)
            if (size.Size > 0)
                validSizes.Add(size);

        if (validSizes.Count == 0)
            return null;

        // FindLongestRange relies on this ascending order, so that sizes within tolerance sit next
        // to each other.
        validSizes.Sort((a, b) => a.Size.CompareTo(b.Size));
        var longestRange = FindLongestRange(validSizes);

        // When no two sizes are within tolerance, every range holds one size. For an even count
        // this picks the upper of the two middle sizes.
        if (longestRange.Count == 1)
        {
            //Get median of validSizes:
            var size = validSizes[validSizes.Count / 2];
            return size.Size;
        }

        return longestRange.Value;
    }

    public static IPageObject
        ResizeDimensions(IPageObject pageObject, IData data, StructureProperties structureProperties)
    {
        // Only tables with readable data and non-empty structure properties are resized. Anything
        // else is returned unchanged.
        if (pageObject is TableObject tab && data is IReadableData readableData && structureProperties.NotEmpty)
        {
            var structure = Processes.TableObjectProcessor.ExtractStructure(tab);
            var pipedData = new PipelineData(new CompositeData2(readableData, tab.Data));
            var snapshot = structure.ToSnapshot(pipedData, tab.Kind, tab.LocalizationInfo);
            var structWithCols = snapshot.ResizeDimensions(GetDimensionSizes(structureProperties.ColumnWidths),
                GetDimensionSizes(structureProperties.RowHeights));

            pageObject = tab.WithStructure(structWithCols);
        }

        return pageObject;
    }

    /// <summary>
    /// For each size, this finds the window of neighbours within that size's tolerance and keeps
    /// the first window that is strictly longest. The window's Value holds the average of its
    /// sizes.
    /// </summary>
    private static RangeWith<double> FindLongestRange(List<DimensionSize> sizes)
    {
        var longestRange = new RangeWith<double>(0, 0, 0);
        for (var i = 0; i < sizes.Count; i++)
        {
            var startSize = sizes[i];
            // Find the start of the range
            var tolerance = GetTolerance(startSize);
            // The scan restarts at index 0. Because the list is sorted, the first match is the
            // lowest size within tolerance.
            var rangeStart = 0;
            var stop = false;
            var currentRange = new RangeWith<double>(0, 0, 0);
            while (rangeStart < sizes.Count && !stop)
            {
                var curSize = sizes[rangeStart];
                if (Math.Abs(curSize.Size - startSize.Size) <= tolerance)
                {
                    currentRange.Start = rangeStart;
                    currentRange.Value = curSize.Size;
                    stop = true;
                }

                rangeStart++;
            }

            if (!stop)
            {
                continue;
            }

            // Update the value when within the tolerance.
            while (rangeStart < sizes.Count)
            {
                var curSize = sizes[rangeStart];
                if (Math.Abs(curSize.Size - startSize.Size) <= tolerance)
                {
                    currentRange.Value += curSize.Size;
                    rangeStart++;
                }
                else
                {
                    break;
                }
            }

            // End is exclusive, so Count = End - Start.
            currentRange.End = rangeStart;
            // Value was a running sum and becomes the window's average here.
            currentRange.Value /= currentRange.Count;
            if (currentRange.Count > longestRange.Count)
            {
                longestRange = currentRange;
            }
        }

        return longestRange;
    }

    private static double GetTolerance(DimensionSize size)
    {
        // Any unit other than the default gets a tolerance of 1.05. The default unit gets 6. Both
        // are absolute differences in Size.
        if (size.Unit != default(MeasurementUnit)) return 1.05;
        return 6;
    }

    private struct RangeWith<T> where T : unmanaged
    {
        public int Start;
        public int End;
        public T Value;

        public RangeWith(T value, int start, int end)
        {
            Value = value;
            Start = start;
            End = end;
        }

        public readonly int Count => End - Start;
    }
}
