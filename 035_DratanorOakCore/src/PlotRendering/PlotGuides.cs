/*
 * Stores a plot's minimum, origin and maximum positions plus an optional cut-away. The operators
 * let one scalar shift or mirror all of them together.
 */
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.PlotRendering;

public readonly record struct PlotGuides : IEquatable<PlotGuides>
{
    private readonly PlotCutAway? _cutAway;
    private readonly double _maximum;
    private readonly double _minimum;
    private readonly double _origin;

    public PlotGuides(double minimum, double origin, double maximum, PlotCutAway? cutAway)
    {
        _minimum = minimum;
        _origin = origin;
        _maximum = maximum;
        _cutAway = cutAway;
    }

    /// <summary>
    /// Absolute, so the length stays positive after mirroring: minimum 2 and maximum 8 give 6, and
    /// so do 8 and 2.
    /// </summary>
    public double AbsoluteLength => Math.Abs(Maximum - Minimum);

    public PlotCutAway? CutAway => _cutAway;

    public double Maximum => _maximum;

    public double Minimum => _minimum;

    public double Origin => _origin;

    public static PlotGuides operator -(double a, PlotGuides b)
    {
        // Reflects each position around a: with a = 10, minimum 2 and maximum 8 become 8 and 2, so
        // Minimum can end up above Maximum.
        return new PlotGuides(a - b.Minimum, a - b.Origin, a - b.Maximum, b.CutAway.PipeNullable(c => new PlotCutAway(a - c.Minimum, a - c.Maximum)));
    }

    public static PlotGuides operator +(double a, PlotGuides b)
    {
        return new PlotGuides(a + b.Minimum, a + b.Origin, a + b.Maximum, b.CutAway.PipeNullable(c => new PlotCutAway(a + c.Minimum, a + c.Maximum)));
    }
}
