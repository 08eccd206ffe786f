/*
 * A plot space with a single value axis. It turns values into clipped positions and positions back
 * into values.
 */
namespace Dratanor.Oak.Core.PlotRendering;

public interface ISingleValueAxisPlotSpace : IPlotSpace
{
    IValueAxis ValueAxis { get; }

    double GetValueFromPosition(double position);

    ClippedPosition ValueClippedPosition(double value);
}
