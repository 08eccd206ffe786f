/*
 * Holds the two value-axis positions that bound an axis break on a categorical plot space.
 */
namespace Dratanor.Oak.Core.PlotRendering;

public readonly struct PlotCutAway(double minimum, double maximum)
{
    public double Maximum { get; } = maximum;

    public double Minimum { get; } = minimum;

    public static PlotCutAway? FromSpace(ICategoricalPlotSpace space)
    {
        // NOTE: no clipping

        if (space.ValueAxis.AxisBreak is not { } axisBreak)
            return null;
        
        // The break's MinValue becomes Minimum and its MaxValue becomes Maximum, and neither pair
        // is reordered.
        var min = space.ValueUnclippedPosition(axisBreak.MinValue);
        var max = space.ValueUnclippedPosition(axisBreak.MaxValue);

        return new PlotCutAway(min, max);
    }
}
