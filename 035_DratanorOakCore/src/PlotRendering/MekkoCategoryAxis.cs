/*
 * Maps category indices to positions along an axis whose categories have varying widths. Positions
 * holds cumulative offsets from LeftEdge: boundary 0 is LeftEdge itself, boundary i is LeftEdge
 * plus Positions[i - 1], and a cell spans two consecutive boundaries.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Elements;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class MekkoCategoryAxis(
    ImmutableArray<double> positions,
    ImmutableArray<ChartLabel> labels,
    double leftEdge) : ICategoryAxis, IMajorTickAxis
{
    public ImmutableArray<ChartLabel> Labels { get; } = labels;
    public double LeftEdge { get; } = leftEdge;
    public ImmutableArray<double> Positions { get; } = positions;

    /// <summary>
    /// With LeftEdge 50 and Positions [30, 100], cell 0 spans 50–80 and cell 1 spans 80–150, while
    /// cell 2 is null because boundary 3 does not exist.
    /// </summary>
    public CategoryAxisCell? GetCell(int index)
    {
        var currentPosition = GetPosition(index);
        var nextPosition = GetPosition(index + 1);

        if (currentPosition == null || nextPosition == null)
        {
            return null;
        }

        return new CategoryAxisCell(currentPosition.Value, nextPosition.Value);
    }

    public IEnumerable<Tick> GetGridlines()
    {
        // Each gridline pairs the zero-based Positions index with its stored offset.
        return Positions.Select((o, i) => new Tick(i, o));
    }

    public ChartLabel? GetLabel(int index)
    {
        if (index < 0 || index >= Labels.Length)
        {
            return null;
        }

        return Labels[index];
    }

    public IEnumerable<Tick> GetMajorTickmarks()
    {
        return Positions.Select((o, i) => new Tick(i, o));
    }

    /// <summary>
    /// A NaN offset comes back as null, so GetCell and GetUnclippedPosition treat it like an
    /// out-of-range index.
    /// </summary>
    public double? GetPosition(int index)
    {
        if (index == 0)
        {
            return LeftEdge;
        }

        if (index < 0 || index - 1 >= Positions.Length)
        {
            return null;
        }

        var position = Positions[index - 1] + LeftEdge;

        return !double.IsNaN(position) ? position : null;
    }

    public ClippedPosition? GetUnclippedPosition(int index)
    {
        var position = GetPosition(index);

        return position == null ? null : new ClippedPosition(position.Value, ClippingLocation.None);
    }

    public double GetValueFromPosition(double position)
    {
        return 0;
    }
}
