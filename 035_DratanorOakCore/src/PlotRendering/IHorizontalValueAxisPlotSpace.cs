/*
 * A plot space whose value axis is horizontal. It turns values into clipped positions and
 * positions back into values.
 */
namespace Dratanor.Oak.Core.PlotRendering;

public interface IHorizontalValueAxisPlotSpace : IPlotSpace
{
    IValueAxis HorizontalValueAxis { get; }

    double GetValueFromPosition(double position);

    ClippedPosition HorizontalClippedPosition(double value);
}
