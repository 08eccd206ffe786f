/*
 * Converts a value axis's major ticks into guide coordinates, leaving out ticks that coincide with
 * lines drawn elsewhere. Ticks at zero are dropped when the origin line is visible, and ticks near
 * the given colliding minimum or maximum are dropped too, all compared by closeness. For
 * horizontal charts each position is subtracted from the offset; otherwise it is added to it.
 */
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Plotting;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.PlotRendering;

public class ValueAxisGuide : IAxisGuide
{
    private readonly ChartDirection _chartDirection;
    private readonly double? _collidingMaxValue;
    private readonly double? _collidingMinValue;
    private readonly double _offset;
    private readonly IValueAxis _valueAxis;
    private readonly bool _visibleOrigoLine;

    public ValueAxisGuide(IValueAxis valueAxis, ChartDirection chartDirection, double offset, bool visibleOrigoLine, double? collidingMinValue, double? collidingMaxValue)
    {
        _valueAxis = valueAxis;
        _chartDirection = chartDirection;
        _offset = offset;
        _visibleOrigoLine = visibleOrigoLine;
        _collidingMinValue = collidingMinValue;
        _collidingMaxValue = collidingMaxValue;
    }
    public IEnumerable<double> GetMajorTickmarks()
    {
        var tickmarks = _valueAxis.GetMajorTickmarks();
        if (_visibleOrigoLine)
            tickmarks = tickmarks.Where(o => !o.Value.IsCloseTo(0));
        if (_collidingMinValue is not null)
            tickmarks = tickmarks.Where(o => !o.Value.IsCloseTo(_collidingMinValue.Value));
        if (_collidingMaxValue is not null)
            tickmarks = tickmarks.Where(o => !o.Value.IsCloseTo(_collidingMaxValue.Value));
        // Example: offset 200 and tick position 50 give 150 when horizontal and 250 otherwise.
        return _chartDirection switch
        {
            ChartDirection.Horizontal => tickmarks.Select(y => _offset - y.Position),
            _ => tickmarks.Select(x => _offset + x.Position),
        };
    }
}
