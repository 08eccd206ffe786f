/*
 * Lays out a Gantt chart as a grid panel over the element's children and draws its borders, plot
 * and table cells. Measuring asks the plots for measure data; when one answers, grid rows are an
 * axis row, one row per chart line at its minimum height and an optional global row, otherwise
 * rows come from the node's row dimensions. Arranging arranges that grid, sizes processes per
 * indentation level from the actual row heights and arranges the first plot. It then rebuilds the
 * grid with each line row grown by the padding the plot reported and arranges again. The resulting
 * ArrangeData carries grid geometry, plot data and process sizes to rendering, which emits merged
 * border lines, then plot artifacts, then cell artifacts.
 */
using System.Collections.Immutable;
using System.Runtime.InteropServices;
using Grunt.Chromatics;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Panels;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.Results;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.Processes.StructureProcesses;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.PlotRendering.Controls;
using Dratanor.Oak.Core.PlotRendering.Plots;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Elements;

public class GanttElement : Panel, IPlotContainingElement
{
    /// <summary>
    /// Cache for Plots, filled on first read; it stays consistent because GanttElementNode is set
    /// once in the constructor.
    /// </summary>
    private ImmutableArray<GanttPlotControl>? _plots;
    
    /// <summary>
    /// Wraps a fresh, all-empty Node for the path in the default node stack; the constructor reads
    /// that Node back with GetNode.
    /// </summary>
    protected static ElementNodeArgument CreateNode(ISyntaxNodePath nodePath)
        => Panel.DefaultStack.Add(Node.Create(nodePath));
    
    public static GanttElement Create(ISyntaxNodePath nodePath)
        => new (CreateNode(nodePath));
    
    public GanttElement(ElementNodeArgument arg) : base(GetBaseArgument(arg))
    {
        GanttElementNode = arg.GetNode<Node>();
    }

    /// <summary>
    /// Exposes the same cached Gantt plot controls through the interface, viewed as IPlotControl
    /// without filtering again.
    /// </summary>
    ImmutableArray<IPlotControl> IPlotContainingElement.Plots => Plots.CastArray<IPlotControl>();
    
    public ImmutableArray<StructureDimensionResult> ColumnDimensions => GanttElementNode.ColumnDimensions;
    internal Node GanttElementNode { get; }
    public ImmutableArray<HorizontalBorder> HorizontalBorders => GanttElementNode.HorizontalBorders;
    public ISyntaxNodePath NodePath => GanttElementNode.NodePath;
    /// <summary>
    /// Keeps only the node's plots that are GanttPlotControl; any other IPlotControl is ignored by
    /// measuring, arranging and rendering.
    /// </summary>
    public ImmutableArray<GanttPlotControl> Plots => _plots ??= GanttElementNode.Plots
        .OfType<GanttPlotControl>()
        .ToImmutableArray();
    public ImmutableArray<StructureDimensionResult> RowDimensions => GanttElementNode.RowDimensions;
    public ImmutableArray<VerticalBorder> VerticalBorders => GanttElementNode.VerticalBorders;
    
    /// <summary>
    /// Arranges the grid over the full arrangeSize from the origin, then arranges the plot against
    /// that geometry; null when the grid yields no GridPanel.ArrangeData or the plot arrange fails.
    /// </summary>
    private static GanttArrangeData? ArrangeMapPlot(GanttPlotControl ganttPlot, GridPanel gridPanel,
        MeasureResult gridMeasureResult, Size arrangeSize, GanttArrangeData plotArrangeData, ImmutableDictionary<int, double> processSize)
    {
        if (gridPanel.Arrange(gridMeasureResult, new Rectangle(arrangeSize)).Data is not GridPanel.ArrangeData data)
        {
            return null;
        }
        
        var matrixInfo = new MatrixInfoProvider(data);
        return ArrangePlot(ganttPlot, matrixInfo, plotArrangeData, processSize);
    }
    
    /// <summary>
    /// Hands the plot the previous pass's data (null on a first pass) and the per-indentation
    /// process sizes as one tuple; any result that is not GanttArrangeData becomes null.
    /// </summary>
    private static GanttArrangeData? ArrangePlot(GanttPlotControl ganttPlot, MatrixInfoProvider matrixInfo, GanttArrangeData plotArrangeData, ImmutableDictionary<int, double> processSize)
    {
        if (ganttPlot.Arrange(matrixInfo, (plotArrangeData, processSize)) is not GanttArrangeData result)
        {
            return null;
        }
        
        return result;
    }

    /// <summary>
    /// Largest DominantFontSize among plots whose Plot is a GanttPlot, or 11 when there is none; it
    /// sets the scale of the ProcessSizeFromRowSize curve.
    /// </summary>
    private double DominantFontSize()
    {
        return Plots.Select(x => x.Plot)
            .OfType<GanttPlot>()
            .Select(x => x.DominantFontSize)
            .DefaultIfEmpty(11d)
            .Max();
    }
    
    /// <summary>
    /// Measure data of the first plot that produces any; null when none does, and MeasureOverride
    /// then falls back to the node's row dimensions.
    /// </summary>
    private GanttMeasureData? MeasurePlots(Size availableSize)
    {
        return Plots.OfType<GanttPlotControl>()
            .Select(x => x.Measure(availableSize))
            .ExceptNulls()
            .FirstOrDefault();
    }
    
    /// <summary>
    /// Shrinks a row height smoothly: the factor is near 1 for rows far below twice the font size
    /// and approaches 0.4 for tall rows. With font 11, row 22 gives tanh term 0.5, factor 0.7, size
    /// 15.4; row 11 gives about 0.119, factor 0.929, size 10.2; row 33 gives about 0.881, factor
    /// 0.471, size 15.6.
    /// </summary>
    private static double ProcessSizeFromRowSize(double rowSize, double dominantFontSize)
    {
        const double maxProcessSizeRatio = 0.6;
        var tanh = 0.5 + Math.Tanh(((rowSize - (dominantFontSize * 2)) / dominantFontSize)) * 0.5;
        var fac = (1 - (tanh * maxProcessSizeRatio));
        return rowSize * fac;
    }

    /// <summary>
    /// Gap offsets from the matrix info give the coordinate of each gap; a run over cells From to
    /// To spans gap From to gap To + 1, so rows 0..1 run from rowGaps[0] to rowGaps[2].
    /// </summary>
    private IEnumerable<IRenderArtifact> RenderBorders(Rectangle bounds, GanttElement.ArrangeData data)
    {
        var row = data.MatrixInfo;
        var offset = bounds.Point;
        var borders = new BorderCollection(row.ColumnCount, row.RowCount, this.GanttElementNode.VerticalBorders, GanttElementNode.HorizontalBorders);
        
        var columnGaps = row.GetColumnGaps();
        var rowGaps = row.GetRowGaps();
        
        // Vertical gaps run from 0 to the column count inclusive, the count taken from
        // ColumnDimensions.
        for (int columnGap = 0; columnGap < ColumnDimensions.Length + 1; columnGap++)
        {
            var lines = borders.GetVerticalLines(columnGap);
            var gapOffset = columnGaps[columnGap];

            foreach (var borderLineDefinition in lines)
            {
                const double sizeNudge = 0;
                var xGap = gapOffset;
                var yfirst = rowGaps[borderLineDefinition.From];
                var ylast = rowGaps[borderLineDefinition.To + 1];
                
                // A run over rows of zero total height would be a zero-length line, so it is
                // skipped.
                if (yfirst.IsCloseTo(ylast))
                {
                    continue;
                }

                var line = borderLineDefinition.Style.Line;
                // Solid lines get round caps, all other lines square caps, at both ends.
                var cap = line.IsSolid
                    ? LineCap.Round
                    : LineCap.Square;
                
                yield return new LineArtifact(
                    offset + new Vector(xGap, yfirst),
                    offset + new Vector(xGap, ylast + sizeNudge),
                    borderLineDefinition.Style.ZOrder,
                    line,
                    borderLineDefinition.Style.Thickness,
                    borderLineDefinition.Style.Color,
                    startCap: cap,
                    endCap: cap);
            }
        }

        // Horizontal gaps run from 0 to the matrix row count inclusive, each drawn as merged runs
        // over the columns.
        for (int columnGap = 0; columnGap < row.RowCount + 1; columnGap++)
        {
            var lines = borders.GetHorizontalLines(columnGap);
            var gapOffset = rowGaps[columnGap];

            foreach (var definition in lines)
            {
                const double sizeNudge = 0;
                var yGap = gapOffset;
                var xfirst = columnGaps[definition.From];
                var xlast = columnGaps[definition.To + 1];

                // Same skip for runs over columns of zero total width.
                if (xfirst.IsCloseTo(xlast))
                {
                    continue;
                }
                
                var line = definition.Style.Line;
                var cap = line.IsSolid
                    ? LineCap.Round
                    : LineCap.Square;

                yield return new LineArtifact(
                    offset + new Vector(xfirst, yGap),
                    offset + new Vector(xlast + sizeNudge, yGap),
                    definition.Style.ZOrder,
                    line,
                    definition.Style.Thickness,
                    definition.Style.Color,
                    startCap: cap,
                    endCap: cap);
            }
        }
    }

    /// <summary>
    /// Only TableCellElement children are drawn, placed by the shared table-cell renderer against
    /// the arranged matrix.
    /// </summary>
    private IEnumerable<IRenderArtifact> RenderCells(Rectangle bounds, GanttElement.ArrangeData data)
    {
        var matrixInfo = data.MatrixInfo;
        var cells = this.Children.OfType<TableCellElement>();

        return TableRenderingModule.RenderTableCells(bounds, matrixInfo, cells);
    }
    
    private IEnumerable<IRenderArtifact> RenderPlots(Rectangle bounds, GanttElement.ArrangeData data)
    {
        var plotData = data.PlotData;

        return Plots
            .Select(plot =>
            {
                // A plot with no GanttArrangeData stored for it contributes no artifacts.
                if (plotData.GetPlotControlData(plot) is not GanttArrangeData plotArrangeData)
                {
                    return Array.Empty<IRenderArtifact>();
                }
                
                return plot.Render(bounds, data.MatrixInfo, plotArrangeData);
            })
            .SelectMany(x => x);
    }

    /// <summary>
    /// Each dimension's Size becomes a definition with minimum 0 and no maximum; used for columns,
    /// and for rows when no plot measured.
    /// </summary>
    private static ImmutableArray<GridDimensionDefinition> ToDefinitions(ImmutableArray<StructureDimensionResult> indices)
    {
        var builder = ImmutableArray.CreateBuilder<GridDimensionDefinition>(indices.Length);
        
        for (var i = 0; i < indices.Length; i++)
        {
            var size = indices[i].Size;
            builder.Add(new GridDimensionDefinition(size, 0, double.PositiveInfinity));
        }

        return builder.MoveToImmutable();
    }

    /// <summary>
    /// Rows in order: the axis row, one Auto row per chart line with its height as minimum, then
    /// the global row if given. Axis 20, lines [15, 18] and global 30 give minimums 20, 15, 18, 30,
    /// so line i lands in row i + 1.
    /// </summary>
    private static ImmutableArray<GridDimensionDefinition> ToRowDefinitions(double axisHeight, ImmutableArray<double> lineHeights, double? globalRowSize)
    {
        var heights = lineHeights.Prepend(axisHeight);

        if (globalRowSize.HasValue)
        {
            heights = heights.Append(globalRowSize.Value);
        }

        return ImmutableCollectionsMarshal.AsImmutableArray(heights
            .Select(x => new GridDimensionDefinition(GridLength.Auto, x, double.PositiveInfinity))
            .ToArray());
    }

    /// <summary>
    /// Arranges the grid, sizes the processes of each indentation level from the height of their
    /// rows, and arranges the plot. A second pass grows each activity row by the padding its labels
    /// and milestones needed in the first, and arranges the plot again on the grown grid.
    /// </summary>
    protected override (Size, ImmutableArray<ArrangeResult>, object?) ArrangeOverride(MeasureResult measureResult, Size arrangeSize)
    {
        // MeasureOverride returns exactly one child result, the grid.
        var gridMeasureResult = measureResult.Children[0];
        var gridArrangeResult = gridMeasureResult.Element.Arrange(gridMeasureResult, new Rectangle(arrangeSize));
        if (gridArrangeResult.Data is not GridPanel.ArrangeData gridData)
        {
            // Without grid geometry there is nothing to place; null data makes RenderOverride emit
            // nothing.
            return (arrangeSize, [gridArrangeResult], null);
        }

        var matrixInfo = new MatrixInfoProvider(gridData);
        // Without Gantt measure data or with no plots, borders and cells are still drawn, with
        // empty plot data and process sizes.
        if (measureResult.Data is not GanttMeasureData measureData || Plots.IsEmpty)
        {
            return (arrangeSize, [gridArrangeResult], new ArrangeData(matrixInfo, new PlotArrangeData(PlotArrangeMap.Empty, ImmutableDictionary<PlotArrangeData.CombinedPlotKey, IPlotControlArrangeData>.Empty), ImmutableDictionary<int, double>.Empty));
        }

        // Only the first plot takes part in the two arrange passes.
        var plot = Plots[0];
        // Each indentation key's process size becomes the smallest curve value over the rows of
        // lines at that indentation, never below the measured size; a key with no lines keeps the
        // measured size.
        var dominantFontSize = DominantFontSize();
        // Line i sits in grid row i + 1, below the axis row.
        var processSize = measureData.ProcessSize.ToImmutableDictionary(
            x => x.Key,
            x => measureData.Lines
                .Select((line, i) => (line, i))
                .Where(l => l.line.Indentation == x.Key)
                .Select(l => ProcessSizeFromRowSize(matrixInfo.GetRowHeight(l.i + 1), dominantFontSize))
                .DefaultIfEmpty(x.Value)
                .Min()
                .Pipe(size => Math.Max(size, x.Value)));

        if (ArrangePlot(plot, matrixInfo, null, processSize) is not { } firstPass)
        {
            return (arrangeSize, [gridArrangeResult], null);
        }

        // Each line row's new minimum is its MinSize plus the first pass's padding above and
        // below, e.g. 15 + 3 + 2 = 20. Zip pairs lines by position and stops at the shorter list.
        var rows = ToRowDefinitions(measureData.AxisHeight,
            measureData.Lines.Zip(firstPass.Lines, (line, arranged) => line.MinSize + arranged.PaddingAbove + arranged.PaddingBelow).ToImmutableArray(),
            measureData.GlobalHeight);
        // Same columns and children as in measuring, measured afresh at the arrange size.
        var grownGrid = GridPanel.Create()
            .WithColumns(ToDefinitions(ColumnDimensions))
            .WithRows(rows)
            .WithChildren(this.Children);
        var grownMeasureResult = grownGrid.Measure(arrangeSize);
        // The second pass gets the first pass's data and keeps its process sizes; on failure the
        // first pass's result is kept. ArrangeMapPlot arranges the grown grid internally, so it is
        // arranged again below for the returned result.
        var finalPass = ArrangeMapPlot(plot, grownGrid, grownMeasureResult, arrangeSize, firstPass, firstPass.ProcessSize) ?? firstPass;
        var grownArrangeResult = grownGrid.Arrange(grownMeasureResult, new Rectangle(arrangeSize));
        // Falls back to the first grid's geometry when the grown grid yields no
        // GridPanel.ArrangeData.
        var finalInfo = grownArrangeResult.Data is GridPanel.ArrangeData grownData ? new MatrixInfoProvider(grownData) : matrixInfo;

        return (arrangeSize, [grownArrangeResult], new ArrangeData(finalInfo, PlotArrangeData.Create(plot, finalPass), finalPass.ProcessSize));
    }

    /// <summary>
    /// The cast throws unless T accepts a GanttElement.
    /// </summary>
    protected internal override T CreateInstance<T>(ElementNodeArgument arg) => (T)(object)new GanttElement(arg);

    /// <summary>
    /// Adds the given node when it is a Node, otherwise the current GanttElementNode, so the
    /// argument still carries a Node for the constructor's GetNode.
    /// </summary>
    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node) =>
        base.GetNodesReplacedBy(node)
            .Add(node as Node ?? GanttElementNode);

    /// <summary>
    /// The plot measure data is returned as the result's data so ArrangeOverride can reuse the
    /// axis, line and global heights.
    /// </summary>
    protected override (Size, ImmutableArray<MeasureResult>, object?) MeasureOverride(Size availableSize)
    {
        var measuredGanttData = MeasurePlots(availableSize);
        var columns = ToDefinitions(ColumnDimensions);

        var rows = measuredGanttData is null
            ? ToDefinitions(RowDimensions)
            : ToRowDefinitions(measuredGanttData.AxisHeight,
                measuredGanttData.Lines.Select(x => x.MinSize).ToImmutableArray(),
                measuredGanttData.GlobalHeight);
        
        var gridResult = GridPanel.Create()
            .WithColumns(columns)
            .WithRows(rows)
            .WithChildren(this.Children)
            .Measure(availableSize);

        // The desired size is the grid's alone.
        return (gridResult.DesiredSize, [gridResult], measuredGanttData);
    }

    protected override (Rectangle effectiveBounds, IEnumerable<IRenderArtifact> data) RenderOverride(Rectangle bounds, object? data)
    {
        if (data is null)
        {
            return (bounds, Array.Empty<IRenderArtifact>());
        }

        // Non-null data must be this element's ArrangeData; another type makes the cast throw.
        var arrangeData = (ArrangeData)data;
        var borderArtifacts = RenderBorders(bounds, arrangeData);
        var plotArtifacts = RenderPlots(bounds, arrangeData);
        var cellArtifacts = RenderCells(bounds, arrangeData);

        // RenderBorders is an iterator, so its lines are computed only when the combined sequence
        // is enumerated.
        return (bounds, borderArtifacts
            .Concat(plotArtifacts)
            .Concat(cellArtifacts));
    }
    
    /// <summary>
    /// A merged border run along one gap over inclusive cell indices From to To.
    /// </summary>
    private sealed record BorderLineDefinition(int From, int To, BorderStyle Style);
    public sealed record HorizontalBorder(int ColumnIndex, int RowGapIndex, BorderStyle Style);
    public sealed record VerticalBorder(int ColumnGapIndex, int RowIndex, BorderStyle Style);
    /// <summary>
    /// Carries grid geometry, per-plot arrange data and process sizes from ArrangeOverride to
    /// RenderOverride; a null matrix info throws.
    /// </summary>
    public sealed class ArrangeData(IMatrixInfoProvider info, PlotArrangeData plotData, ImmutableDictionary<int, double> processSize) : IArrangeData
    {
        public IMatrixInfoProvider MatrixInfo { get; } = info ?? throw new ArgumentNullException(nameof(info));
        public PlotArrangeData PlotData { get; } = plotData;
        public ImmutableDictionary<int,double> ProcessSize { get; } = processSize;
    }
    
    /// <summary>
    /// Holds one border per cell edge in flat arrays and merges them into runs per gap.
    /// </summary>
    private sealed class BorderCollection
    {
        private readonly int _columns;
        private readonly HorizontalBorder[] _horizontalBorders;
        private readonly int _rows;
        private readonly VerticalBorder[] _verticalBorders;

        public BorderCollection(int columns, int rows, ImmutableArray<VerticalBorder> verticalBorders, ImmutableArray<HorizontalBorder> horizontalBorders)
        {
            _columns = columns;
            _rows = rows;

            // Vertical slots are columns + 1 per row, horizontal slots rows + 1 per column; 3
            // columns and 2 rows give 8 and 9 slots.
            _verticalBorders = new VerticalBorder[(_columns + 1) * _rows];
            _horizontalBorders = new HorizontalBorder[(_rows + 1) * _columns];
            
            // A later border for the same slot overwrites an earlier one; an index outside the
            // grid throws.
            foreach (var verticalBorder in verticalBorders)
            {
                SetVertical(verticalBorder);
            }

            foreach (var horizontalBorder in horizontalBorders)
            {
                SetHorizontal(horizontalBorder);
            }
        }
        
        /// <summary>
        /// Walks the cells along one gap and merges runs of neighbouring cells whose styles match
        /// by IsCloseTo into one line. From and To are inclusive cell indices. With at least one
        /// cell it yields at least one line, starting at cell 0, and with no cells it yields none.
        /// Cells with no border yield an Empty-styled run like any other.
        /// </summary>
        private static IEnumerable<BorderLineDefinition> GetLines(Func<int, int, BorderStyle> getDef, int gap, int count)
        {
            if (count <= 0)
            {
                yield break;
            }

            var previousStyle = getDef(gap, 0);
            var lineDefinition = new BorderLineDefinition(0, 0, previousStyle);
            
            // Styles A, A, B over three cells give runs (0, 1, A) and (2, 2, B).
            for (int i = 1; i < count; i++)
            {
                var nextStyle = getDef(gap, i);

                if (previousStyle.IsCloseTo(nextStyle))
                {
                    lineDefinition = lineDefinition with { To = i };
                    continue;
                }

                // The style changed, so the finished run is emitted and a new one starts at cell
                // i.
                yield return lineDefinition;

                previousStyle = nextStyle;
                lineDefinition = new BorderLineDefinition(i, i, nextStyle);
            }

            yield return lineDefinition;
        }
        
        private void SetHorizontal(HorizontalBorder definition)
        {
            var columnGap = definition.RowGapIndex;
            var row = definition.ColumnIndex;
            // Slot is RowGapIndex + ColumnIndex * (rows + 1), matching GetHorizontal; with 2 rows,
            // gap 1 of column 2 lands at 1 + 2 * 3 = 7.
            _horizontalBorders[columnGap + row * (_rows + 1)] = definition;
        }

        private void SetVertical(VerticalBorder definition)
        {
            var row = definition.ColumnGapIndex;
            var col = definition.RowIndex;
            // Slot is ColumnGapIndex + RowIndex * (columns + 1), matching GetVertical; with 3
            // columns, gap 3 of row 1 lands at 3 + 1 * 4 = 7.
            _verticalBorders[row + col * (_columns + 1)] = definition;
        }

        public IEnumerable<BorderLineDefinition> GetHorizontalLines(int gap)
        {
            return GetLines(GetHorizontal, gap, _columns);
        }
        
        public BorderStyle GetHorizontal(int rowGap, int column)
        {
            var result = _horizontalBorders[rowGap + column * (_rows + 1)];
            // An empty slot reads as BorderStyle.Empty, so unset edges merge into runs like set
            // ones.
            return result is null
                ? BorderStyle.Empty
                : result.Style;
        }

        public IEnumerable<BorderLineDefinition> GetVerticalLines(int gap)
        {
            return GetLines(GetVertical, gap, _rows);
        }
        
        public BorderStyle GetVertical(int columnGap, int row)
        {
            var result = _verticalBorders[columnGap + row * (_columns + 1)];
            return result is null
                ? BorderStyle.Empty
                : result.Style;
        }
    }

    public sealed record BorderStyle(Line Line, double Thickness, Color Color, int ZOrder)
    {
        /// <summary>
        /// Style for edges with no border: default preset line, zero thickness, transparent,
        /// z-order 0.
        /// </summary>
        public static BorderStyle Empty { get; } = new (
            LinePresetRepository.Default.Preset.Line, 0, Colors.Transparent, ZOrder: 0);
        
        /// <summary>
        /// Colour is compared channel by channel and thickness approximately, line and z-order
        /// exactly; GetLines merges neighbours by this test.
        /// </summary>
        public bool IsCloseTo(BorderStyle other)
        {
            return Color.A == other.Color.A
                   && Color.R == other.Color.R
                   && Color.G == other.Color.G
                   && Color.B == other.Color.B
                   && Thickness.IsCloseTo(other.Thickness)
                   && Line.Equals(other.Line)
                   && ZOrder == other.ZOrder;
        }
    }

    /// <summary>
    /// Immutable configuration of the element: grid dimensions, borders, plots and the syntax path.
    /// </summary>
    internal sealed record Node(
        ImmutableArray<StructureDimensionResult> ColumnDimensions,
        ImmutableArray<StructureDimensionResult> RowDimensions,
        ImmutableArray<HorizontalBorder> HorizontalBorders,
        ImmutableArray<VerticalBorder> VerticalBorders,
        ImmutableArray<IPlotControl> Plots,
        ISyntaxNodePath NodePath) : IElementNode
    {
        /// <summary>
        /// Starts with no dimensions, borders or plots, so measuring without plot data yields a
        /// grid with no rows or columns.
        /// </summary>
        internal static Node Create(ISyntaxNodePath nodePath)
            => new(
                ColumnDimensions: ImmutableArray<StructureDimensionResult>.Empty,
                RowDimensions: ImmutableArray<StructureDimensionResult>.Empty,
                HorizontalBorders: ImmutableArray<HorizontalBorder>.Empty,
                VerticalBorders: ImmutableArray<VerticalBorder>.Empty,
                Plots: ImmutableArray<IPlotControl>.Empty,
                NodePath: nodePath);
    }
};
