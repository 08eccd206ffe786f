/*
 * A plot space whose value axis is vertical. It turns values into clipped positions and positions
 * back into values.
 */
namespace Dratanor.Oak.Core.PlotRendering;

public interface IVerticalValueAxisPlotSpace : IPlotSpace
{
    IValueAxis VerticalValueAxis { get; }

    double GetValueFromPosition(double position);

    ClippedPosition VerticalClippedPosition(double value);
}
