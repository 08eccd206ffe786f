using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Panels;
using Dratanor.Elements.Results;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.PlotRendering.Plots;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Elements;

/// <summary>
/// A table: the grid, borders and cells of <see cref="GanttElement"/>, with plots of any kind laid
/// out over its cells (e.g. bars in a table row) instead of a Gantt plot.
/// </summary>
public sealed class TableElement : GanttElement, IPlotContainingElement
{
    public new static TableElement Create(ISyntaxNodePath nodePath) => new(CreateNode(nodePath));

    public TableElement(ElementNodeArgument arg) : base(arg)
    {
    }

    ImmutableArray<IPlotControl> IPlotContainingElement.Plots => GanttElementNode.Plots;

    protected internal override T CreateInstance<T>(ElementNodeArgument arg) => (T)(object)new TableElement(arg);

    /// <summary>
    /// Arranges the grid and lays the plots out over its cells, each against the map the one
    /// before left.
    /// </summary>
    protected override (Size, ImmutableArray<ArrangeResult>, object?) ArrangeOverride(MeasureResult measureResult, Size arrangeSize)
    {
        var gridMeasureResult = measureResult.Children[0];
        var gridArrangeResult = gridMeasureResult.Element.Arrange(gridMeasureResult, new Rectangle(arrangeSize));
        if (gridArrangeResult.Data is not GridPanel.ArrangeData gridData)
        {
            return (arrangeSize, [gridArrangeResult], null);
        }

        var info = new MatrixInfoProvider(gridData);
        var plotData = PlotArrangeData.ArrangePlots(GanttElementNode.Plots, info);
        return (arrangeSize, [gridArrangeResult], new ArrangeData(info, plotData, ImmutableDictionary<int, double>.Empty));
    }

    protected override (Rectangle effectiveBounds, IEnumerable<IRenderArtifact> data) RenderOverride(Rectangle bounds, object? data)
    {
        var (effectiveBounds, artifacts) = base.RenderOverride(bounds, data);
        if (data is not ArrangeData arrangeData)
        {
            return (effectiveBounds, artifacts);
        }

        return (effectiveBounds, artifacts.Concat(arrangeData.PlotData.ArrangeMap.Render((Vector)bounds.Point, bounds)));
    }
}
