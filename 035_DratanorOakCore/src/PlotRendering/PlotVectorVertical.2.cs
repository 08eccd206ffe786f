using System.Collections.Immutable;
using System.Text;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Collections;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryShapes;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes.PlotHarvest;
using Dratanor.Oak.Core.Processes.PlotHarvest.Modules;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// A <see cref="ICategoricalPlotVector" /> in vertical orientation.
/// </summary>
public sealed record PlotVectorVertical : ICategoricalPlotVector
{
    private readonly ImmutableArray<IPlotAuxiliary> _auxiliaries;
    private readonly ImmutableArray<IPlotAuxiliaryShape> _auxiliaryShapes;
    private readonly ImmutableArray<ModableAxisBreak> _axisBreaks;
    private readonly PlotConfiguration _plotConfiguration;
    private readonly IValueAxisVisual _nearValueAxis;
    private readonly ImmutableArray<Category> _categories;
    private readonly ICategoryAxisVisual _categoryAxis;
    private readonly Thickness _cellMargin;
    private readonly ClippingAxisStyle _clippingAxisStyle;
    private readonly GridlineVisual? _valueGridlines;
    private readonly GridlineVisual? _categoryGridlines;
    private readonly GridlineVisual? _origoLine;
    private readonly PlotKind _plotKind;
    private readonly ValueAxisKey _valueAxisKey;
    private readonly Color _axisBreakColor = ChartConstants.DefaultAuxiliaryColor;
    private readonly int _primaryIndex;
    private readonly ImmutableArray<CategoricalSpaceSeries> _series;
    private readonly IValueAxisVisual? _farValueAxis;
    private readonly ModableLength? _clusteredGap;
    private readonly ChartFlowDirection? _waterfallDirection;

    /// <summary>
    /// Initializes a new instance of the <see cref="PlotVectorVertical" /> class.
    /// </summary>
    /// <param name="valueAxisKey">The key of the value axis the series belongs to.</param>
    /// <param name="primaryIndex">The index of the primary <see cref="ICategoricalPlotVector" /> instance.</param>
    /// <param name="series">The sequence of the series.</param>
    /// <param name="categories">The categories of the vector.</param>
    /// <param name="bottomValueAxis">The value axis located at the bottom of the chart.</param>
    /// <param name="topValueAxis">The value axis located at the top of the chart.</param>
    /// <param name="categoryAxis">The category axis.</param>
    /// <param name="auxiliaries">A collection of <see cref="IPlotAuxiliary" /> instances.</param>
    /// <param name="auxiliaryShapes">A collection of <see cref="IPlotAuxiliaryShape" /> instances.</param>
    /// <param name="plotKind">The kind of plot represented by the data.</param>
    /// <param name="attributes">Attributes.</param>
    /// <param name="clippingAxisStyle">The style of the clipping axis.</param>
    /// <param name="categoryGridlines">Category gridlines.</param>
    /// <param name="valueGridlines">Value gridlines.</param>
    /// <param name="origoline">Origo line.</param>
    /// <param name="axisBreaks">Axis breaks.</param>
    /// <param name="plotConfiguration">Plot configuration.</param>
    /// <param name="cellMargin">Cell margin.</param>
    public PlotVectorVertical(ValueAxisKey valueAxisKey, int primaryIndex, ImmutableArray<CategoricalSpaceSeries> series, ImmutableArray<Category> categories, IValueAxisVisual bottomValueAxis, IValueAxisVisual? topValueAxis, ICategoryAxisVisual categoryAxis, ImmutableArray<IPlotAuxiliary> auxiliaries, ImmutableArray<IPlotAuxiliaryShape> auxiliaryShapes, PlotKind plotKind, ImmutableDictionary<string, object> attributes, ClippingAxisStyle clippingAxisStyle, GridlineVisual? categoryGridlines, GridlineVisual? valueGridlines, GridlineVisual? origoline, ImmutableArray<ModableAxisBreak> axisBreaks, PlotConfiguration plotConfiguration, Thickness cellMargin)
    {
        // Attribute values are untyped objects; a present key whose value is not a ModableLength
        // throws an InvalidCastException here rather than being ignored.
        _clusteredGap = attributes.TryGetValue("Attribute_ClusteredBar_Gap", out var clusteredGap) ? (ModableLength?)clusteredGap : null;
        // A present key must hold a ChartFlowDirection value or this cast throws; an absent key
        // leaves the direction null.
        _waterfallDirection = attributes.TryGetValue("Attribute_Waterfall_Direction", out var dir) ? (ChartFlowDirection?)dir : null;
        _valueAxisKey = valueAxisKey;
        _primaryIndex = primaryIndex;
        _series = series;
        _categories = categories;
        _farValueAxis = topValueAxis;
        _nearValueAxis = bottomValueAxis;
        _categoryAxis = categoryAxis;
        _auxiliaries = auxiliaries;
        _auxiliaryShapes = auxiliaryShapes;
        _plotKind = plotKind;
        // The clipping style is the only reference argument checked here, so a null style fails at
        // construction instead of later when clipping lines are arranged.
        _clippingAxisStyle = clippingAxisStyle ?? throw new ArgumentNullException(nameof(clippingAxisStyle));
        _categoryGridlines = categoryGridlines;
        _valueGridlines = valueGridlines;
        _origoLine = origoline;
        // Assigned through the init accessor so the field is set the same way as by a
        // with-expression that replaces AxisBreaks.
        AxisBreaks = axisBreaks;
        _plotConfiguration = plotConfiguration;
        _cellMargin = cellMargin;
    }

    /// <summary>
    /// Creates and returns a new instance of the <see cref="PlotVectorVertical" /> class.
    /// </summary>
    /// <param name="valueAxisKey">The key for the value axis.</param>
    /// <param name="part">The <see cref="PlotPart" /> representing the data of the vector.</param>
    /// <param name="bottomValueAxisVisual">The <see cref="IValueAxisVisual" />instance representing the visual of the near value axis.</param>
    /// <param name="topValueAxisVisual">The <see cref="IValueAxisVisual" />instance representing the visual of the far value axis. This can be null.</param>
    /// <param name="categoryAxisVisual">The <see cref="ICategoryAxisVisual" />instance representing the visual of the category axis.</param>
    /// <param name="plotKind">The kind of plot represented by the data.</param>
    /// <param name="attributes">A collection of attributes related to the visual.</param>
    /// <param name="categoryGridlines">Visual information of the category gridlines.</param>
    /// <param name="valueGridlines">Visual information of the value gridlines.</param>
    /// <param name="origoline">Visual information of the origo line..</param>
    /// <param name="axisBreaks">Immutable array of <see cref="ModableAxisBreak" />-instances.</param>
    /// <param name="plotConfiguration">Plot Configuration.</param>
    /// <returns>Returns a new instance of the <see cref="PlotVectorVertical" /> class.</returns>
    /// <exception cref="ArgumentNullException">The model element is a null-reference.</exception>
    public static PlotVectorVertical Create(ValueAxisKey valueAxisKey, PlotPart part, IValueAxisVisual bottomValueAxisVisual, IValueAxisVisual? topValueAxisVisual, ICategoryAxisVisual categoryAxisVisual, PlotKind plotKind, ImmutableDictionary<string, object> attributes, GridlineVisual? categoryGridlines, GridlineVisual? valueGridlines, GridlineVisual? origoline, ImmutableArray<ModableAxisBreak> axisBreaks, PlotConfiguration plotConfiguration)
    {
        // Both maxima start at zero, so negative category margins are ignored and an empty
        // category list yields a zero margin.
        var minLeft = 0.0;
        var maxRight = 0.0;

        // The cell margin must fit the widest left and right margin of any category, so each side
        // takes its own maximum independently.
        foreach (var category in part.Categories)
        {
            // Despite the name, this keeps the largest left margin; for categories with left
            // margins 2, 5 and 3 it ends as 5.
            minLeft = Math.Max(minLeft, category.Margin.Left);
            maxRight = Math.Max(maxRight, category.Margin.Right);
        }

        // Only the horizontal sides carry category margins; top and bottom are always zero for a
        // vertical vector.
        var margin = new Thickness(minLeft, 0, maxRight, 0);

        return new PlotVectorVertical(
            valueAxisKey,
            part.PrimaryIndex,
            part.Series,
            part.Categories,
            bottomValueAxisVisual,
            topValueAxisVisual,
            categoryAxisVisual,
            part.Auxiliaries,
            part.AuxiliaryShapes,
            plotKind,
            attributes,
            part.Clipping,
            categoryGridlines,
            valueGridlines,
            origoline,
            axisBreaks,
            plotConfiguration,
            margin);
    }

    /// <inheritdoc />
    public Library.Geometry.Vector ChartDirection => Library.Geometry.Vector.Down;

    /// <inheritdoc />
    public ImmutableArray<IPlotAuxiliary> Auxiliaries => _auxiliaries;

    /// <inheritdoc />
    public ImmutableArray<IPlotAuxiliaryShape> AuxiliaryShapes => _auxiliaryShapes;

    /// <inheritdoc />
    public ImmutableArray<ModableAxisBreak> AxisBreaks
    {
        // An explicit backing field lets AxisBreaks keep an init accessor while the constructor
        // assigns it like the other members.
        get => _axisBreaks;
        init => _axisBreaks = value;
    }

    /// <inheritdoc />
    public PlotConfiguration PlotConfiguration => _plotConfiguration;

    /// <inheritdoc />
    public IValueAxisVisual NearValueAxis => _nearValueAxis;

    /// <inheritdoc />
    public ImmutableArray<Category> Categories => _categories;

    /// <inheritdoc />
    public ICategoryAxisVisual CategoryAxis => _categoryAxis;

    /// <inheritdoc />
    public Thickness CellMargin => _cellMargin;

    /// <inheritdoc />
    public ClippingAxisStyle ClippingAxisStyle => _clippingAxisStyle;

    /// <inheritdoc />
    public GridlineVisual? ValueGridlines => _valueGridlines;

    /// <inheritdoc />
    public GridlineVisual? CategoryGridlines => _categoryGridlines;

    /// <inheritdoc />
    public GridlineVisual? OrigoLine => _origoLine;

    /// <inheritdoc />
    public PlotKind PlotKind => _plotKind;

    /// <inheritdoc />
    public ValueAxisKey ValueAxisKey => _valueAxisKey;

    /// <inheritdoc />
    public Color AxisBreakColor
    {
        // Defaults to the chart's auxiliary color; callers can only change it with an object
        // initializer or a with-expression.
        get => _axisBreakColor;
        init => _axisBreakColor = value;
    }

    /// <summary>
    /// Gets the primary index.
    /// </summary>
    public int PrimaryIndex => _primaryIndex;

    /// <summary>
    /// Gets a collection of categorical series.
    /// </summary>
    public ImmutableArray<CategoricalSpaceSeries> Series => _series;

    /// <inheritdoc />
    public IValueAxisVisual? FarValueAxis => _farValueAxis;

    /// <summary>
    /// Gets the clustered gap or value that specifies the spacing of the group of bars compared to the plot area..
    /// </summary>
    public ModableLength? ClusteredGap => _clusteredGap;

    /// <summary>
    /// Gets the waterfall direction.
    /// </summary>
    public ChartFlowDirection? WaterfallDirection => _waterfallDirection;

    /// <inheritdoc />
    public IPlotArrangeMap ArrangeAxisClipping(IPlotArrangeMap map, ClippingTracker tracker, Library.Geometry.Rectangle bounds) => map
        .AddRange(ArrangeClippingLines(tracker, bounds))
        .WithAxisClipping(ValueAxisKey, tracker.Locations);

    /// <summary>
    /// Yields nothing when neither end is clipped, so the map gains no lines in the unclipped case.
    /// </summary>
    private IEnumerable<ClippingLineMapElement> ArrangeClippingLines(ClippingTracker tracker, Library.Geometry.Rectangle bounds)
    {
        var style = ClippingAxisStyle;

        // Minimum clipping is drawn at the left edge, running the full plot height from the top.
        if (tracker.IsClippedAt(ClippingLocation.Minimum))
        {
            var c1 = new Library.Geometry.Point(bounds.Left, bounds.Top);
            var c2 = c1 + new Library.Geometry.Vector(0, bounds.Height);

            // Far axis thickness goes first and near axis thickness second; a missing far axis
            // contributes zero.
            yield return new ClippingLineMapElement(c1, c2, FarValueAxis?.Style.LineThickness ?? 0, NearValueAxis?.Style.LineThickness ?? 0, style);
        }

        // Maximum clipping is drawn at the right edge, mirroring the minimum case.
        if (tracker.IsClippedAt(ClippingLocation.Maximum))
        {
            var c1 = new Library.Geometry.Point(bounds.Right, bounds.Top);
            var c2 = c1 + new Library.Geometry.Vector(0, bounds.Height);

            yield return new ClippingLineMapElement(c1, c2, FarValueAxis?.Style.LineThickness ?? 0, NearValueAxis?.Style.LineThickness ?? 0, style);
        }
    }

    /// <summary>
    /// Calculates the cross-span of the vector by taking the smallest value.
    /// </summary>
    /// <returns>Returns an integer with the value.</returns>
    public int CalculateCrossDimensionSpan() => Categories.Select(x => x.CrossDimensionSpan).DefaultIfEmpty(1).Min();

    /// <inheritdoc />
    public override string ToString()
    {
        // Replaces the record's generated ToString so the output lists the explicit properties
        // under this type's name.
        var builder = new StringBuilder();
        builder.Append("PlotVectorVertical");
        builder.Append(" { ");
        // PrintMembers always returns true, so a space always separates the members from the
        // closing brace.
        if (PrintMembers(builder)) builder.Append(' ');
        builder.Append('}');
        return builder.ToString();
    }

    private bool PrintMembers(StringBuilder builder)
    {
        // Appending members may call their ToString recursively; this throws
        // InsufficientExecutionStackException instead of overflowing the stack on deep nesting.
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append("ChartDirection = ");
        builder.Append(ChartDirection);
        builder.Append(", Auxiliaries = ");
        builder.Append(Auxiliaries);
        builder.Append(", AuxiliaryShapes = ");
        builder.Append(AuxiliaryShapes);
        builder.Append(", AxisBreaks = ");
        builder.Append(AxisBreaks);
        builder.Append(", PlotConfiguration = ");
        builder.Append(PlotConfiguration);
        builder.Append(", NearValueAxis = ");
        builder.Append(NearValueAxis);
        builder.Append(", Categories = ");
        builder.Append(Categories);
        builder.Append(", CategoryAxis = ");
        builder.Append(CategoryAxis);
        builder.Append(", CellMargin = ");
        builder.Append(CellMargin);
        builder.Append(", ClippingAxisStyle = ");
        builder.Append(ClippingAxisStyle);
        builder.Append(", ValueGridlines = ");
        builder.Append(ValueGridlines);
        builder.Append(", CategoryGridlines = ");
        builder.Append(CategoryGridlines);
        builder.Append(", OrigoLine = ");
        builder.Append(OrigoLine);
        builder.Append(", PlotKind = ");
        builder.Append(PlotKind);
        builder.Append(", ValueAxisKey = ");
        builder.Append(ValueAxisKey);
        builder.Append(", AxisBreakColor = ");
        builder.Append(AxisBreakColor);
        builder.Append(", PrimaryIndex = ");
        builder.Append(PrimaryIndex);
        builder.Append(", Series = ");
        // ImmutableArray values are appended through their own ToString, which does not list the
        // elements.
        builder.Append(Series);
        builder.Append(", FarValueAxis = ");
        builder.Append(FarValueAxis);
        builder.Append(", ClusteredGap = ");
        builder.Append(ClusteredGap);
        builder.Append(", WaterfallDirection = ");
        builder.Append(WaterfallDirection);
        return true;
    }
}
