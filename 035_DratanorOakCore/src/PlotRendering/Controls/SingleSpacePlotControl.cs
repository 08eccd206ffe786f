using System.Collections.Immutable;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering.Spaces;

namespace Dratanor.Oak.Core.PlotRendering.Controls;

/// <summary>
/// Arranges a plot of single spaces (pies and donuts): each vector gets a circle centred in the cell area.
/// </summary>
public sealed class SingleSpacePlotControl : IPlotControl
{
    private readonly IPlot<SingleSpaceDefinition, SingleSpaceVector> _plot;
    private readonly ImmutableArray<SingleSpacePlotVectorControl> _vectors;

    public SingleSpacePlotControl(IPlot<SingleSpaceDefinition, SingleSpaceVector> plot)
    {
        _plot = plot ?? throw new ArgumentNullException(nameof(plot));
        _vectors = _plot.Vectors.Select(SingleSpacePlotVectorControl.Create).ToImmutableArray();
    }

    public IPlot Plot => _plot;

    public IPlotControlArrangeData Arrange(IMatrixInfoProvider info, object? data)
    {
        var bounds = Rectangle.From([new Point(info.GetColumnLeft(0), info.GetRowTop(0)),
            new Point(info.GetColumnRight(info.ColumnCount - 1), info.GetRowBottom(info.RowCount - 1))]);
        // As for the radar web, dividing by 2.2 rather than 2 keeps the circle, an exploded slice included, inside the
        // shorter side of the cell area.
        var radius = Math.Min(bounds.Width, bounds.Height) / 2.2;
        var space = new SingleSpacePlotSpace(bounds, bounds.Center, radius);

        return new PlotControlArrangeData(
            _vectors.Select(x => x.Arrange(new PlotArrangePackage(_plot, info), PlotVectorArrangePackage.Create(space, x.PlotVector)))
                .ToImmutableArray());
    }

    public SpacingData Measure() => SpacingData.Empty;
}
