/*
 * Lays out and renders a chart as an immutable element whose state lives in a Node record. The
 * With methods copy that record and build a new element from it through WithNode. Arranging
 * combines the spacing every plot measures and deflates the bounds by it. It then arranges the
 * plots over a category grid and, while content still spills out, deflates again and re-arranges.
 * The arrange result carries the grid info and plot data to RenderControl. RenderControl draws the
 * background and then the plot map, clipped to the bounds or, with overflow allowed, to a
 * rectangle that also takes in the content.
 */
using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Panels;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.Results;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.PlotRendering.Plots;
using Dratanor.Oak.Core.PlotRendering.Spaces;
using Dratanor.Oak.Core.SyntaxStructure;
using Grunt.Chromatics;
using Dratanor.Library.Extensions;

namespace Dratanor.Oak.Core.Elements;

/// <summary>
/// A chart: its plots laid out over a grid with one cell per category (columns for column charts,
/// rows for bar charts), inset from the element's bounds by the room the plots' axes and labels
/// need. Unless overflow is allowed, the grid shrinks until everything the plots arranged fits.
/// </summary>
public class ChartElement : Control, IPlotContainingElement
{
    /// <summary>
    /// At most four re-arrangements follow the first one, so one arrange may run ArrangePlots up to
    /// five times. The result of the final pass is kept without being checked again.
    /// </summary>
    private const int c_maxFitPasses = 4;
    /// <summary>
    /// The tolerance handed to WithinErrorMargin; once the still-needed spacing is within it, the
    /// fitting loop stops.
    /// </summary>
    private const double c_fitErrorMargin = 0.5;

    /// <summary>
    /// Starts with no plots, one category, a transparent background and overflow not allowed, added
    /// to the default stack.
    /// </summary>
    public static ChartElement Create(ISyntaxNodePath nodePath) =>
        new(DefaultStack.Add(new Node(nodePath, ImmutableArray<IPlotControl>.Empty, 1, Colors.Transparent, false)));

    /// <summary>
    /// Every chart property reads from the Node taken from this argument.
    /// </summary>
    public ChartElement(ElementNodeArgument arg) : base(GetBaseArgument(arg))
    {
        ChartElementNode = arg.GetNode<Node>();
    }

    public bool AllowOverflow => ChartElementNode.AllowOverflow;

    public Color BackgroundColor => ChartElementNode.BackgroundColor;

    internal Node ChartElementNode { get; }

    public ISyntaxNodePath NodePath => ChartElementNode.NodePath;

    public ImmutableArray<IPlotControl> Plots => ChartElementNode.Plots;

    public ChartElement WithAllowOverflow(bool allowOverflow) => WithNode<ChartElement>(ChartElementNode with { AllowOverflow = allowOverflow });

    public ChartElement WithBackgroundColor(Color backgroundColor) => WithNode<ChartElement>(ChartElementNode with { BackgroundColor = backgroundColor });

    /// <summary>
    /// Goes through object because ChartElement cannot be cast to the generic T directly.
    /// </summary>
    protected internal override T CreateInstance<T>(ElementNodeArgument arg) => (T)(object)new ChartElement(arg);

    /// <summary>
    /// Takes the given node when it is a chart Node and otherwise keeps the current one, so the
    /// chart's Node is always in the returned argument.
    /// </summary>
    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node) =>
        base.GetNodesReplacedBy(node).Add(node as Node ?? ChartElementNode);

    /// <summary>
    /// A chart takes all the room it is given; with unbounded room it takes none.
    /// </summary>
    protected override (Size, ImmutableArray<MeasureResult>, object?) MeasureOverride(Size availableSize) =>
        (new Size(double.IsInfinity(availableSize.Width) ? 0 : availableSize.Width,
                double.IsInfinity(availableSize.Height) ? 0 : availableSize.Height),
            ImmutableArray<MeasureResult>.Empty,
            null);

    /// <summary>
    /// Example: 400x300 bounds whose plots need 40 on the left and 30 at the bottom give a plot
    /// area at (40,0) of 360x270. If the arranged content then sticks out 10 on the right, the next
    /// pass uses 350x270.
    /// </summary>
    protected override (Size, ImmutableArray<ArrangeResult>, object?) ArrangeOverride(MeasureResult measureResult, Size arrangeSize)
    {
        var bounds = new Rectangle(arrangeSize);
        // Starting from SpacingData.Empty, a chart with no plots reserves no room; PartwiseMax
        // keeps the larger value of each part.
        var spacing = Plots.Aggregate(SpacingData.Empty, (a, x) => a.PartwiseMax(x.Measure()));
        var plotArea = Deflate(bounds, spacing);
        var (info, plotData) = ArrangePlots(plotArea);

        // Runs only when overflow is not allowed; with AllowOverflow the first arrangement stands
        // and rendering widens the clip instead.
        for (var pass = 0; pass < c_maxFitPasses && !AllowOverflow; pass++)
        {
            // Measured against the whole chart bounds, so content in the reserved margins counts
            // only where it leaves the chart itself.
            var needed = SpacingData.CalculateSpaceNeeded(bounds, plotData.ArrangeMap.CalculateBoundingBox(), ExtraSpaceMode.ExtraOnly);
            if (needed.WithinErrorMargin(c_fitErrorMargin))
            {
                break;
            }

            // Deflates the current plot area, not the bounds, so the shrinking adds up across
            // passes.
            plotArea = Deflate(plotArea, needed);
            (info, plotData) = ArrangePlots(plotArea);
        }

        // The arrange data is a GanttElement.ArrangeData with an empty dictionary; RenderControl
        // recognises it by that type.
        return (arrangeSize, ImmutableArray<ArrangeResult>.Empty, new GanttElement.ArrangeData(info, plotData, ImmutableDictionary<int, double>.Empty));
    }

    protected override IEnumerable<IRenderArtifact> RenderControl(Rectangle bounds, object? data)
    {
        // The background is drawn first and always, even without arrange data; the transparent
        // zero-width pen draws no border.
        yield return new RectangleArtifact(bounds, ZOrder, new SolidColorBrush(BackgroundColor), Pen.Create(Colors.Transparent, 0), null);
        // Data of any other type, or none, leaves only the background.
        if (data is not GanttElement.ArrangeData arrangeData)
        {
            yield break;
        }

        var map = arrangeData.PlotData.ArrangeMap;
        // Example: bounds at (100,50) sized 200x100 and content boxed from (-20,0) to (210,100)
        // give a clip from (80,50) to (310,150).
        var clip = AllowOverflow ? bounds.SurroundingRectangle(map.CalculateBoundingBox().Offset((Vector)bounds.Point)) : bounds;
        // Plot positions are relative to the chart, so the map is shifted by the bounds' top-left
        // corner.
        foreach (var artifact in map.Render((Vector)bounds.Point, clip))
        {
            yield return artifact;
        }
    }

    /// <summary>
    /// Example: (0,0,400,300) with left 40, right 10, top 0 and bottom 30 gives (40,0,350,270). A
    /// spacing wider than the rectangle gives width 0, never a negative one.
    /// </summary>
    private static Rectangle Deflate(Rectangle rectangle, SpacingData spacing) =>
        new(rectangle.Left + spacing.Left,
            rectangle.Top + spacing.Top,
            Math.Max(0, rectangle.Width - spacing.Left - spacing.Right),
            Math.Max(0, rectangle.Height - spacing.Top - spacing.Bottom));

    /// <summary>
    /// Bar charts place their categories in rows, all other charts in columns.
    /// </summary>
    private (IMatrixInfoProvider, PlotArrangeData) ArrangePlots(Rectangle plotArea)
    {
        // One equal star cell per category, and at least one, so a CategoryCount of 0 or less
        // still yields a single cell.
        var categories = Enumerable.Repeat(new GridDimensionDefinition(GridLength.Star, 0, double.PositiveInfinity), Math.Max(1, ChartElementNode.CategoryCount)).ToImmutableArray();
        var single = ImmutableArray.Create(new GridDimensionDefinition(GridLength.Star, 0, double.PositiveInfinity));
        // One plot with a vertical categorical vector is enough to lay out the whole grid in
        // category rows.
        var vertical = Plots.Any(x => x.Plot is IPlot<CategoricalPlotSpaceDefinition, PlotVectorVertical>);
        var grid = GridPanel.Create()
            .WithColumns(vertical ? single : categories)
            .WithRows(vertical ? categories : single);
        // The grid is laid out at the origin; OffsetMatrixInfoProvider adds the plot area's
        // position afterwards.
        var gridMeasure = grid.Measure(plotArea.Size);
        var gridArrange = grid.Arrange(gridMeasure, new Rectangle(plotArea.Size));
        // The cast needs the grid's arrange data to be GridPanel.ArrangeData.
        IMatrixInfoProvider info = new OffsetMatrixInfoProvider(new MatrixInfoProvider((GridPanel.ArrangeData)gridArrange.Data), plotArea.Left, plotArea.Top);
        return (info, PlotArrangeData.ArrangePlots(Plots, info));
    }

    /// <summary>
    /// Being a record, it compares by value, and with-expressions give changed copies without
    /// touching the original.
    /// </summary>
    internal sealed record Node(
        ISyntaxNodePath NodePath,
        ImmutableArray<IPlotControl> Plots,
        int CategoryCount,
        Color BackgroundColor,
        bool AllowOverflow) : IElementNode
    {
        /// <summary>
        /// Sets the plots and the category count in one copy; the count alone sizes the grid,
        /// whatever Plots holds.
        /// </summary>
        public Node WithPlots(ImmutableArray<IPlotControl> plots, int categoryCount) => this with { Plots = plots, CategoryCount = categoryCount };
    }

    /// <summary>
    /// Places the grid of the plot area at its position in the chart, so that everything the plots
    /// arrange is in the chart's coordinates.
    /// </summary>
    private sealed class OffsetMatrixInfoProvider(IMatrixInfoProvider inner, double left, double top) : IMatrixInfoProvider
    {
        /// <summary>
        /// Counts, widths and heights carry no position and pass through unchanged; only edges and
        /// gaps get the offset. For example, a grid column left of 0 with a plot area left of 40
        /// reports 40.
        /// </summary>
        public int ColumnCount => inner.ColumnCount;

        public int RowCount => inner.RowCount;

        public ImmutableArray<double> GetColumnGaps() => inner.GetColumnGaps().Select(x => x + left).ToImmutableArray();

        public double GetColumnLeft(int index) => inner.GetColumnLeft(index) + left;

        public double GetColumnRight(int index) => inner.GetColumnRight(index) + left;

        public double GetColumnWidth(int column) => inner.GetColumnWidth(column);

        public double GetRowBottom(int index) => inner.GetRowBottom(index) + top;

        public ImmutableArray<double> GetRowGaps() => inner.GetRowGaps().Select(x => x + top).ToImmutableArray();

        public double GetRowHeight(int index) => inner.GetRowHeight(index);

        public double GetRowTop(int index) => inner.GetRowTop(index) + top;
    }
}
