/*
 * Lays out a radar chart inside its plot space: it turns the radar vector's series, web settings,
 * labels and value lines into map elements on an immutable arrange map, then adds gizmo elements
 * that carry the same geometry relative to the component's top-left corner. Arrange is the only
 * entry point; it builds a RadarArrangeContext once and threads the arrange map through a fixed
 * sequence of static helpers, each returning the extended map. Series arrangement fills a shared
 * SeriesCollectors with gizmo runs, clipping runs and clipping locations, which the clipping line,
 * the gizmo layer and the axis clipping read afterwards. The label steps run in a set order
 * because later steps test collisions against labels already in the map, and the value-axis rail
 * is placed last so it can step around left-side labels.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.CompilerServices;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Plotting.LabelPlacement;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.PlotRendering.Spaces;
using Dratanor.Oak.Core.Rendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering.Components;

/// <summary>
/// The component holds no instance state: every helper is static and every field is a constant or
/// static readonly, so one instance can arrange any number of radar vectors.
/// </summary>
public sealed class RadarPlotComponent : IPlotVectorComponent
{
    /// <summary>
    /// Stroke width returned by ResolveWebLineStyle, together with s_webFallbackColor, for spokes
    /// or rings whose GridlineVisual is null.
    /// </summary>
    private const double c_webFallbackThickness = 0.75;
    private static readonly Color s_webFallbackColor = Color.FromRgb(191, 191, 191);
    /// <summary>
    /// Fraction of the web radius used as the gap between a label and its anchor; a radius of 200
    /// gives a 20-unit gap for category labels and point labels.
    /// </summary>
    private const double c_labelMargin = 0.1;
    /// <summary>
    /// Fixed gap, independent of the radius, used for value-axis tick labels and value-line labels.
    /// </summary>
    private const double c_valueAxisLabelMargin = 3;
    /// <summary>
    /// Candidate label boxes are inflated by this amount before collision tests, so labels that
    /// nearly touch an existing label still count as colliding.
    /// </summary>
    private const double c_labelCollisionPadding = 1.5;
    /// <summary>
    /// Inflation of the value-axis line and rail bounding boxes; it is also subtracted when the
    /// rail's x position is computed left of the web.
    /// </summary>
    private const double c_axisBoxMargin = 4;
    private const double c_gizmoHitBoxInflate = 4;
    /// <summary>
    /// Lower bound for the rail's length and for the vertical band in which left-side labels can
    /// push the rail; a web of radius 60 still gets a 96-unit rail.
    /// </summary>
    private const double c_minimumRailLength = 96;
    /// <summary>
    /// Tolerance when deciding that a point label's display radius reaches the web circumference
    /// and the default placement should flip inward.
    /// </summary>
    private const double c_ringLabelFlipEpsilon = 1E-6;
    /// <summary>
    /// Three categories are the fewest that form a closed polygon; below this there is no clip
    /// boundary, no value line, no origo line, no web gizmo and no clipping-based radial placement.
    /// </summary>
    private const int c_minCategoriesForClipping = 3;
    /// <summary>
    /// Multiplier on the radius used as the distance of an above-maximum vertex whose unclipped
    /// position is not finite; a radius of 100 gives 200.
    /// </summary>
    private const double c_aboveMaxOverflowFactor = 2;

    // Z-offsets of the web gizmo elements, relative to the highest series outline z-order.
    private const int c_spokeGizmoZOffset = -1;
    private const int c_ringGizmoZOffset = -2;
    private const int c_boundaryGizmoZOffset = -3;
    private const int c_origoGizmoZOffset = 0;
    private const int c_polygonFillGizmoZOffset = -4;

    /// <summary>
    /// Per-call values shared by every arrange step; Arrange builds it once, only after the
    /// category count is known to be positive.
    /// </summary>
    private sealed record RadarArrangeContext(
        RadarPlotSpace Space,
        PlotDefinitionKey PlotKey,
        int CategoryCount,
        double StartAngle,
        int StartAngleSteps,
        bool TreatEmptyAsZero,
        bool Inverted,
        RadarNormalization? Normalization,
        ImmutableArray<Point> OuterVertices)
    {
        // An open polygon (< 3 points) cannot bound a clipped data area.
        public ImmutableArray<Point> ClipBoundary =>
            CategoryCount < c_minCategoriesForClipping ? ImmutableArray<Point>.Empty : OuterVertices;

        /// <summary>
        /// A null radarPlot falls back to step 0, an empty plot key, no normalization, no inversion
        /// and empty points kept empty. The outer vertices are built at the full radius from the
        /// same start angle as every other piece of web geometry.
        /// </summary>
        public static RadarArrangeContext Create(RadarPlotSpace space, RadarPlot? radarPlot, int categoryCount)
        {
            // AngleDegrees gets the raw step count while NormalizeSteps is stored separately, so
            // the context keeps both the angle and the normalized step count that the rotation
            // gizmo receives.
            double startAngle = RadarRotationSteps.AngleDegrees(radarPlot?.StartAngleSteps ?? 0, categoryCount);
            return new RadarArrangeContext(
                space,
                radarPlot?.PlotDefinitionKey ?? PlotDefinitionKey.Empty,
                categoryCount,
                startAngle,
                RadarRotationSteps.NormalizeSteps(radarPlot?.StartAngleSteps ?? 0, categoryCount),
                radarPlot?.TreatEmptyAsZero ?? false,
                radarPlot?.Inverted ?? false,
                radarPlot?.Normalize == true ? RadarNormalization.Create(radarPlot) : null,
                RadarWebGeometryModule.CreatePolygonVertices(space.Origo, categoryCount, startAngle, space.Radius));
        }

        // The component bounds' top-left corner, subtracted to localize gizmo geometry.
        public Point Origin => Space.Bounds.Point;
    }

    /// <summary>
    /// Web geometry gathered while arranging and handed to AddGizmoElements as one bundle. Every
    /// list except Clipping is already relative to the component origin; Clipping stays in plot
    /// coordinates and is localized when its gizmo is built.
    /// </summary>
    private sealed record WebFigures(
        ImmutableArray<RadarWebFigure> Rings,
        ImmutableArray<RadarWebFigure> Boundary,
        ImmutableArray<RadarWebFigure> Spokes,
        ImmutableArray<RadarWebFigure> Origo,
        ImmutableArray<(ValueLineAuxiliary Line, RadarWebFigure Figure)> ValueLines,
        ImmutableArray<RadarWebFigure> Clipping);

    /// <summary>
    /// Run-wide paint taken from the series style; per-point styles override it only for markers
    /// and for the gizmo category pieces, while the series map element itself always uses this
    /// paint.
    /// </summary>
    private readonly record struct SeriesPaint(Color Fill, Color Outline, double Thickness, Line DashStyle, int ZOrder)
    {
        /// <summary>
        /// Without a style the defaults are a transparent fill and outline, thickness 1, a solid
        /// line and z-order 0.
        /// </summary>
        public static SeriesPaint From(RadarPlotElementStyle? style) =>
            new(style?.Fill ?? Colors.Transparent,
                style?.LineColor ?? Colors.Transparent,
                style?.LineThickness ?? 1,
                style?.LineDashStyle ?? Line.Solid,
                style?.ZOrder ?? 0);
    }

    /// <summary>
    /// Accumulators shared by all series of one Arrange call; their contents feed the clipping
    /// line, the gizmo layer and the axis clipping once every series has been arranged.
    /// </summary>
    private sealed class SeriesCollectors
    {
        /// <summary>
        /// A run's gizmoRunIndex is read as the count just before the run is added, so each index
        /// equals the run's position in this list across all series.
        /// </summary>
        public ImmutableArray<RadarGizmoRun>.Builder GizmoRuns { get; } = ImmutableArray.CreateBuilder<RadarGizmoRun>();

        /// <summary>
        /// Every polygon run is recorded here so the plot-wide clipping line can be built from all
        /// series at once.
        /// </summary>
        public ImmutableArray<RadarClippingModule.RadarClippingRun>.Builder ClippingRuns { get; } =
            ImmutableArray.CreateBuilder<RadarClippingModule.RadarClippingRun>();

        /// <summary>
        /// Collects the clipping location of every placed vertex; Arrange passes its Locations to
        /// WithAxisClipping at the end.
        /// </summary>
        public ClippingTracker ClippingTracker { get; } = new();
    }

    /// <summary>
    /// Distance from the origo along a spoke, whether the value lies above the axis maximum, and on
    /// which side of the axis range the value was clipped.
    /// </summary>
    private readonly record struct RadialPlacement(double Distance, bool IsAboveMax, ClippingLocation Clipping);

    /// <summary>
    /// Returns the package unchanged when the space or the vector is not a radar one. Otherwise the
    /// arrange map is rebuilt step by step and returned in a copy of the package.
    /// </summary>
    public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
    {
        if (vectorPackage.Space is not RadarPlotSpace space)
            return vectorPackage;

        if (vectorPackage.PlotVector is not RadarPlotVector vector)
            return vectorPackage;

        IPlotArrangeMap arrangeMap = vectorPackage.ArrangeMap;
        int categoryCount = GetCategoryCount(vector);
        // The left edge of the web defaults to the circle's leftmost point; it is narrowed to the
        // polygon's leftmost vertex once a closed polygon exists, and stays the circle edge when
        // there are no categories.
        double webLeftExtent = space.Origo.X - space.Radius;
        if (categoryCount > 0)
        {
            // A plot that is not a RadarPlot gives null here, so the context and the label mode
            // use their defaults.
            var radarPlot = plotPackage.Plot as RadarPlot;
            var context = RadarArrangeContext.Create(space, radarPlot, categoryCount);
            RadarValueAxisLabelMode valueAxisLabelMode = radarPlot?.ValueAxisLabelMode ?? RadarValueAxisLabelMode.Hidden;
            // On an inverted axis the value zero is displayed at MinValue + MaxValue.
            double displayedZeroValue = context.Inverted ? space.ValueAxis.MaxValue + space.ValueAxis.MinValue : 0;
            // For an inverted axis from −20 to 100 the displayed zero above is 80; on a normal
            // axis it is 0.
            if (categoryCount >= c_minCategoriesForClipping)
                webLeftExtent = context.OuterVertices.Min(point => point.X);

            // Spokes come first. Rings drop the displayed-zero tick only when the origo line will
            // replace it, so a hidden origo line leaves that ring in place.
            arrangeMap = ArrangeSpokes(arrangeMap, context, vector.SpokeVisual, out var spokeFigures);
            bool arrangeOrigo = ShouldArrangeOrigo(space, vector.OrigoLineVisual, categoryCount);
            arrangeMap = ArrangeRings(arrangeMap, context, vector.RingVisual, arrangeOrigo ? displayedZeroValue : null,
                out var ringFigures, out var boundaryFigures);
            // ArrangeOrigo receives the same flag and the same displayed zero, so it draws exactly
            // the ring that ArrangeRings skipped.
            arrangeMap = ArrangeOrigo(arrangeMap, context, vector.OrigoLineVisual, vector.OrigoFillColor, arrangeOrigo,
                displayedZeroValue, out var origoFigures);

            // One collector set for all series, so gizmo run indexes and clipping runs are
            // numbered across the whole plot rather than per series.
            var collectors = new SeriesCollectors();
            // Series are arranged in vector order, and the loop index becomes each gizmo run's
            // series index.
            for (int seriesIndex = 0; seriesIndex < vector.Series.Length; seriesIndex++)
                arrangeMap = ArrangeSeries(arrangeMap, context, vector.Series[seriesIndex], seriesIndex, vector.ClippingAxisStyle, collectors);

            // Category labels go in before the value-axis and value-line labels, because those
            // later steps skip or move candidates that collide with labels already in the map.
            arrangeMap = ArrangeCategoryLabels(arrangeMap, context, vector);
            arrangeMap = ArrangeValueAxisLabels(arrangeMap, context, vector, valueAxisLabelMode);
            arrangeMap = ArrangeValueLines(arrangeMap, context, vector.ValueLines, out var valueLineFigures);
            // Runs only after every series, since the combined clipping line is built from all
            // collected clipping runs.
            arrangeMap = ArrangeClippingLine(arrangeMap, context.ClipBoundary, vector.ClippingAxisStyle,
                collectors.ClippingRuns.ToImmutable(), out var clippingFigures);
            // Point labels are added without collision tests, after the other labels, and the
            // layout module then works on the map with every label and anchor present.
            arrangeMap = ArrangePointLabels(arrangeMap, context, vector);
            arrangeMap = RadarLabelLayoutModule.Arrange(arrangeMap, space, vector);

            var figures = new WebFigures(ringFigures, boundaryFigures, spokeFigures, origoFigures, valueLineFigures, clippingFigures);
            // The gizmo layer comes after the series because its z-orders are derived from the
            // collected runs' outline z-orders.
            arrangeMap = AddGizmoElements(arrangeMap, context, collectors.GizmoRuns.ToImmutable(), vector, figures);
            // Axis clipping is applied last, from the clipping locations every lone vertex and
            // polygon run registered.
            arrangeMap = arrangeMap.WithAxisClipping(vector.ValueAxisVisual, collectors.ClippingTracker.Locations);
        }
        else
        {
            // Without categories nothing is drawn; an invalid-data element covers the square
            // around the web circle. A radius of 50 at origo (100, 100) gives bounds at (50, 50)
            // of size 100 × 100.
            double size = space.Radius * 2;
            var bounds = new Rectangle(space.Origo.X - space.Radius, space.Origo.Y - space.Radius, size, size);
            arrangeMap = arrangeMap.Add(new RadarInvalidDataMapElement(bounds));
        }

        // The axis line and rail are added whenever a value-axis visual exists, even without
        // categories, in which case the rail uses the circle's left edge.
        if (vector.ValueAxisVisual is not null)
        {
            // Labels left of the web and level with the rail push the rail further left.
            ImmutableArray<Rectangle> leftLabels = arrangeMap.OfType<LabelMapElement>()
                .Where(label => label.Bounds.Right <= webLeftExtent
                    && label.Bounds.Top < space.Origo.Y
                    && label.Bounds.Bottom > space.Origo.Y - Math.Max(space.Radius, c_minimumRailLength))
                .Select(label => label.Bounds)
                .ToImmutableArray();
            // The rail is built after every label step, so the collected left-side labels reflect
            // the final label layout; its inversion flag is read from the plot, not from a
            // context.
            arrangeMap = arrangeMap.Add(CreateValueAxisLine(space, vector.ValueAxisVisual))
                .Add(CreateRail(space, vector.ValueAxisVisual, webLeftExtent, leftLabels, vector.SpokeVisual?.NodePath,
                    (plotPackage.Plot as RadarPlot)?.Inverted ?? false));
        }

        // Auxiliary shapes are arranged last, on the map holding every radar element.
        arrangeMap = AuxiliaryShapeArrangeModule.ArrangeAuxiliaryShapes(arrangeMap, vectorPackage);
        return vectorPackage with { ArrangeMap = arrangeMap };
    }

    /// <summary>
    /// A missing visual yields the fallback grey, 0.75 wide, solid line at z-order 0, so callers
    /// that test StrokeWidth &gt; 0 treat a null visual as stroked.
    /// </summary>
    private static (Color Color, double StrokeWidth, Line DashStyle, int ZOrder) ResolveWebLineStyle(GridlineVisual? visual) =>
        visual is null
            ? (s_webFallbackColor, c_webFallbackThickness, Line.Solid, 0)
            : (visual.LineColor, visual.LineThickness, visual.LineDashStyle, visual.ZOrder);

    // Rings are mapped in plot coordinates; their figures are localized to the component origin.
    private static IPlotArrangeMap ArrangeRings(
        IPlotArrangeMap arrangeMap,
        RadarArrangeContext context,
        GridlineVisual ringVisual,
        double? excludedTickValue,
        out ImmutableArray<RadarWebFigure> figures,
        out ImmutableArray<RadarWebFigure> boundaryFigures)
    {
        RadarPlotSpace space = context.Space;
        var valueAxis = space.ValueAxis;
        var style = ResolveWebLineStyle(ringVisual);
        var color = style.Color;
        double thickness = style.StrokeWidth;
        var dashStyle = style.DashStyle;
        int zOrder = style.ZOrder;
        var origin = space.Bounds.Point;
        var webFigures = ImmutableArray.CreateBuilder<RadarWebFigure>();
        var boundaryBuilder = ImmutableArray.CreateBuilder<RadarWebFigure>(1);

        // Each tick that survives the exclusion adds one ring map element in plot coordinates and
        // one closed figure relative to the component origin.
        foreach (double tickValue in RadarGeometryModule.RingTickValues(valueAxis, context.Inverted))
        {
            // The ring at the displayed zero value is drawn as the origo line instead.
            if (excludedTickValue is { } excluded && tickValue.IsCloseTo(excluded))
                continue;

            // The ring at the axis maximum reuses the outer vertices and is the boundary figure.
            bool isAxisMaximum = tickValue.IsCloseTo(valueAxis.MaxValue);
            // Reusing OuterVertices keeps the outermost ring identical to the clip boundary
            // instead of recomputing it from a mapped distance.
            ImmutableArray<Point> points = isAxisMaximum
                ? context.OuterVertices
                : CreatePolygonVertices(context, space.ValueClippedPosition(tickValue).Position);
            arrangeMap = arrangeMap.Add(new RadarRingMapElement(points, color, thickness, dashStyle, zOrder));
            var figure = new RadarWebFigure(LocalizePoints(points, origin), IsClosed: true);
            webFigures.Add(figure);
            // The boundary list holds at most the maximum ring; when no tick is close to MaxValue
            // it stays empty and the rotation target gets no ring figures.
            if (isAxisMaximum)
                boundaryBuilder.Add(figure);
        }

        figures = webFigures.ToImmutable();
        boundaryFigures = boundaryBuilder.ToImmutable();
        return arrangeMap;
    }

    /// <summary>
    /// Each value line inside the axis range becomes a fill, a ring, optional vertex markers and an
    /// optional label with its anchor; the figure list returned feeds the value-line gizmos and
    /// fill layers.
    /// </summary>
    private static IPlotArrangeMap ArrangeValueLines(
        IPlotArrangeMap arrangeMap,
        RadarArrangeContext context,
        ImmutableArray<ValueLineAuxiliary> valueLines,
        out ImmutableArray<(ValueLineAuxiliary Line, RadarWebFigure Figure)> figures)
    {
        var figureBuilder = ImmutableArray.CreateBuilder<(ValueLineAuxiliary, RadarWebFigure)>();
        RadarPlotSpace space = context.Space;
        var valueAxis = space.ValueAxis;
        var origin = space.Bounds.Point;

        // Value lines need a closed polygon: fewer than three categories draw none.
        if (context.CategoryCount >= c_minCategoriesForClipping)
        {
            foreach (var line in valueLines)
            {
                // Lines without a stroke, or with a value outside [MinValue, MaxValue], are
                // skipped entirely, fill and label included. The range test uses the stored value,
                // before inversion.
                if (line.LineThickness <= 0 || line.Value.LessThan(valueAxis.MinValue) || line.Value.GreaterThan(valueAxis.MaxValue))
                    continue;

                // On an inverted axis the stored value is mapped to its displayed position, the
                // same mapping used for rings and tick labels.
                double modeled = RadarGeometryModule.ApplyInversion(
                    line.Value, context.Inverted, valueAxis.MinValue, valueAxis.MaxValue);
                double distance = space.ValueClippedPosition(modeled).Position;
                if (!IsFinite(distance))
                    continue;

                ImmutableArray<Point> vertices = CreatePolygonVertices(context, distance);
                // Fill, ring and markers share one z value: the line's ZOrder with the fixed
                // constants netting to −10.
                int zOffset = line.ZOrder - 2012 + 2002;
                arrangeMap = arrangeMap.Add(new RadarValueLineFillMapElement(vertices, line.FillColor, zOffset));
                arrangeMap = arrangeMap.Add(new RadarRingMapElement(vertices, line.LineColor, line.LineThickness, line.LineDashStyle, zOffset));
                // One marker per polygon vertex, so a line on a six-category web gets six markers.
                if (line.MarkerKind != MarkerKind.None)
                    foreach (Point vertex in vertices)
                        arrangeMap = arrangeMap.Add(new RadarValueLineMarkerMapElement(
                            vertex, line.MarkerKind, line.MarkerFill, line.MarkerWidth, line.MarkerHeight, zOffset));

                if (line.Label is not null)
                {
                    // The label always rides on the first spoke, category 0, at the line's
                    // distance from the origo.
                    var spokeDirection = GetSpokeDirection(context, 0);
                    var tip = space.Origo + (spokeDirection * distance);
                    var anchor = new RadarLabelAnchorMapElement(
                        line.Label.Element.NodePath,
                        line.Path,
                        null,
                        null,
                        space.Origo,
                        spokeDirection,
                        distance,
                        tip);
                    LabelMapElement labelElement;
                    // Manual placement positions the label from the anchor, and the leader is
                    // drawn whenever the label has a positive line thickness.
                    if (line.Label.LabelPlacement is LabelPlacementManualRadar manual)
                    {
                        labelElement = CreateManualLabelMapElement(
                            RadarLabelPlacementModule.Forward(anchor, manual), tip, line.Label, line.Label.Size,
                            line.Label.LineThickness > 0);
                    }
                    else
                    {
                        // Beside the first spoke; the other side only when it is free and the first is not.
                        var outward = spokeDirection.ClockwiseOrthogonal();
                        labelElement = CreatePointLabelMapElement(tip, outward, c_valueAxisLabelMargin, line.Label, line.Label.Size);
                        // If the outward box, grown by the collision padding, hits any existing
                        // label, the inward box is tried; it replaces the outward one only when it
                        // hits none, otherwise the colliding outward box is kept.
                        if (arrangeMap.BoundingBoxCollisions(labelElement.Bounds.Inflate(c_labelCollisionPadding), x => x is LabelMapElement).Any())
                        {
                            var inwardLabel = CreatePointLabelMapElement(tip, -outward, c_valueAxisLabelMargin, line.Label, line.Label.Size);
                            if (!arrangeMap.BoundingBoxCollisions(inwardLabel.Bounds.Inflate(c_labelCollisionPadding), x => x is LabelMapElement).Any())
                                labelElement = inwardLabel;
                        }
                    }

                    arrangeMap = arrangeMap.Add(labelElement)
                    .Add(anchor);
                }

                // A figure is recorded for every drawn line, labelled or not, so each one can get
                // a gizmo.
                figureBuilder.Add((line, new RadarWebFigure(LocalizePoints(vertices, origin), IsClosed: true)));
            }
        }

        figures = figureBuilder.ToImmutable();
        return arrangeMap;
    }

    // The clipping figures of a single run, painted together with its series.
    private static ImmutableArray<RadarWebFigure> CreateRunClippingFigures(
        ImmutableArray<Point> clipBoundary,
        ClippingAxisStyle style,
        RadarClippingModule.RadarClippingRun run)
    {
        // A marker-only style yields no per-run figures here, while ArrangeClippingLine still
        // builds the combined line for it.
        if (clipBoundary.Length < c_minCategoriesForClipping || style.LineThickness <= 0)
            return ImmutableArray<RadarWebFigure>.Empty;

        return RadarClippingModule.CreateClippedBoundaryFigures(clipBoundary, [run]);
    }

    /// <summary>
    /// Builds one clipping line from the runs of all series and adds it only when figures result;
    /// the figures are returned in plot coordinates for the clipping gizmo.
    /// </summary>
    private static IPlotArrangeMap ArrangeClippingLine(
        IPlotArrangeMap arrangeMap,
        ImmutableArray<Point> clipBoundary,
        ClippingAxisStyle style,
        ImmutableArray<RadarClippingModule.RadarClippingRun> runs,
        out ImmutableArray<RadarWebFigure> figures)
    {
        figures = ImmutableArray<RadarWebFigure>.Empty;
        if (clipBoundary.Length < c_minCategoriesForClipping)
            return arrangeMap;
        if (style.LineThickness <= 0 && !style.ShowMarker)
            return arrangeMap;

        figures = RadarClippingModule.CreateClippedBoundaryFigures(clipBoundary, runs);
        return figures.IsEmpty
            ? arrangeMap
            : arrangeMap.Add(new RadarClippingLineMapElement(figures, style));
    }

    /// <summary>
    /// Example: point (150, 80) with origin (100, 50) gives (50, 30).
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static Point Localize(Point point, Point origin) =>
        new(point.X - origin.X, point.Y - origin.Y);

    // Points relative to the component origin.
    private static ImmutableArray<Point> LocalizePoints(ImmutableArray<Point> points, Point origin) =>
        points.Select(p => Localize(p, origin)).ToImmutableArray();

    /// <summary>
    /// The distance from center to the polygon's first vertex, used only as a size key when sorting
    /// fill layers; callers pass polygons with at least three points.
    /// </summary>
    private static double PolygonRadius(ImmutableArray<Point> polygon, Point center) =>
        (polygon[0] - center).Length();

    private static ImmutableArray<ImmutableArray<Point>> LocalizeFigures(ImmutableArray<ImmutableArray<Point>> figures, Point origin) =>
        figures.Select(f => LocalizePoints(f, origin)).ToImmutableArray();

    private static ImmutableArray<RadarWebFigure> LocalizeWebFigures(
        ImmutableArray<RadarWebFigure> figures, Point origin) =>
        figures.Select(f => f with { Points = LocalizePoints(f.Points, origin) }).ToImmutableArray();

    /// <summary>
    /// Zero must lie strictly inside the axis range; with MinValue 0 no origo line is drawn and the
    /// zero ring stays an ordinary ring.
    /// </summary>
    private static bool ShouldArrangeOrigo(RadarPlotSpace space, GridlineVisual visual, int categoryCount) =>
        categoryCount >= c_minCategoriesForClipping &&
        visual is not null &&
        visual.LineThickness > 0 &&
        // Origo outside the visible scale (e.g. 40…200): no line.
        0.0.GreaterThan(space.ValueAxis.MinValue) &&
        0.0.LessThan(space.ValueAxis.MaxValue);

    private static IPlotArrangeMap ArrangeOrigo(
        IPlotArrangeMap arrangeMap,
        RadarArrangeContext context,
        GridlineVisual visual,
        Color? fill,
        bool visible,
        double displayedZeroValue,
        out ImmutableArray<RadarWebFigure> figures)
    {
        // A hidden origo returns no figures, which later also suppresses the origo gizmo and its
        // fill layer.
        if (!visible || visual is null)
        {
            figures = ImmutableArray<RadarWebFigure>.Empty;
            return arrangeMap;
        }

        RadarPlotSpace space = context.Space;
        // The distance is taken at the displayed zero, so on an inverted axis the origo polygon
        // sits where MinValue + MaxValue is drawn.
        double displayedZeroDistance = space.ValueClippedPosition(displayedZeroValue).Position;
        var vertices = CreatePolygonVertices(context, displayedZeroDistance);
        // The fill is optional and shares the line's z-order; a fully transparent color adds no
        // element.
        if (fill is { } origoFill && origoFill.A > 0)
            arrangeMap = arrangeMap.Add(new RadarValueLineFillMapElement(vertices, origoFill, visual.ZOrder));

        arrangeMap = arrangeMap.Add(
            new RadarRingMapElement(vertices, visual.LineColor, visual.LineThickness, visual.LineDashStyle, visual.ZOrder));
        figures = [new RadarWebFigure(LocalizePoints(vertices, space.Bounds.Point), IsClosed: true)];

        return arrangeMap;
    }

    // The series style is the first concrete point style; each run is arranged as a lone vertex or a polygon.
    private static IPlotArrangeMap ArrangeSeries(
        IPlotArrangeMap arrangeMap,
        RadarArrangeContext context,
        RadarSeries series,
        int seriesIndex,
        ClippingAxisStyle clippingStyle,
        SeriesCollectors collectors)
    {
        // Points are sorted by category, so runs follow the web's angular order whatever the input
        // order.
        ImmutableArray<RadarDataPoint> sortedPoints = series.Points.OrderBy(x => x.CategoryIndex).ToImmutableArray();
        if (sortedPoints.IsEmpty)
            return arrangeMap;

        // Each vertex carries the value that decides where runs split; the final flag is set only
        // when normalization is off and TreatEmptyAsZero is on.
        ImmutableArray<RadarRun> runs = RadarGeometryModule.SplitCircularRuns(
            sortedPoints.Select(x => new RadarVertex(x.CategoryIndex, GetRunCoordinateValue(x, context.Normalization, context.TreatEmptyAsZero))).ToImmutableArray(),
            context.Normalization is null && context.TreatEmptyAsZero);
        // No runs means nothing of this series is drawn: no polygon, marker, clipping run or gizmo
        // run.
        if (runs.IsEmpty)
            return arrangeMap;

        // A series must not hold two points with the same category index, because
        // ToImmutableDictionary throws on duplicate keys.
        ImmutableDictionary<int, RadarDataPoint> pointsByCategory = sortedPoints.ToImmutableDictionary(x => x.CategoryIndex);
        RadarPlotElementStyle? seriesStyle = sortedPoints.Select(x => x.Style).OfType<RadarPlotElementStyle>().FirstOrDefault();
        // Points with no RadarPlotElementStyle of their own fall back to this style, and with none
        // at all the default paint applies.
        var paint = SeriesPaint.From(seriesStyle);
        foreach (RadarRun run in runs)
        {
            // Every run that is not Lone is a polygon run, closed only when its kind is
            // RadarRunKind.Closed.
            if (run.Kind == RadarRunKind.Lone)
            {
                // A lone run has exactly one category index, which picks its point from the
                // dictionary.
                arrangeMap = ArrangeLoneVertex(arrangeMap, context, pointsByCategory[run.CategoryIndexes[0]],
                    seriesIndex, seriesStyle, paint, collectors);
                continue;
            }

            ImmutableArray<RadarDataPoint> runPoints = [.. run.CategoryIndexes.Select(
                    categoryIndex => pointsByCategory[categoryIndex])];
            arrangeMap = ArrangePolygonRun(arrangeMap, context, runPoints, run.Kind == RadarRunKind.Closed,
                seriesIndex, seriesStyle, paint, clippingStyle, collectors);
        }

        return arrangeMap;
    }

    // A single vertex: a marker or a dot, plus a gizmo run holding just that vertex.
    private static IPlotArrangeMap ArrangeLoneVertex(
        IPlotArrangeMap arrangeMap,
        RadarArrangeContext context,
        RadarDataPoint dataPoint,
        int seriesIndex,
        RadarPlotElementStyle? seriesStyle,
        SeriesPaint paint,
        SeriesCollectors collectors)
    {
        // The placement gives both the plot point and the above-maximum flag, which marks the
        // marker or dot and the gizmo vertex as suppressed.
        var (point, placement) = GetVertexPlacement(context, dataPoint);

        // Lone vertices register clipping just like polygon vertices, so the axis clipping covers
        // them too.
        collectors.ClippingTracker.RegisterClipping(placement.Clipping);
        var style = ResolvePointStyle(dataPoint, seriesStyle);
        MarkerKind kind = ResolveVertexMarkerKind(dataPoint, style);
        bool hasMarker = kind != MarkerKind.None;
        arrangeMap = hasMarker
            ? arrangeMap.Add(CreateMarker(point, dataPoint, style, placement.IsAboveMax, paint.ZOrder))
            : arrangeMap.Add(new RadarDotMapElement(point, dataPoint, paint.Outline, placement.IsAboveMax, paint.ZOrder));
        // A marker-less vertex renders its own hit box.
        int gizmoRunIndex = collectors.GizmoRuns.Count;
        // The vertex and its run share the index the run receives when added next. The lone run
        // has no clipped points, no figures and reports neither a fill nor an outline hit.
        var loneVertex = new RadarGizmoVertex(Localize(point, context.Origin), dataPoint.NodePath, kind,
            style?.MarkerWidth ?? 0, style?.MarkerHeight ?? 0, IsMandatoryDot: !hasMarker,
            IsSuppressed: placement.IsAboveMax, paint.ZOrder, gizmoRunIndex);
        collectors.GizmoRuns.Add(new RadarGizmoRun(
            seriesIndex, IsClosedRun: false, [loneVertex], [], [],
            paint.Fill, paint.Outline, FillHitVisible: false, OutlineHitVisible: false,
            OutlineThickness: 0, paint.ZOrder, paint.ZOrder, gizmoRunIndex));
        return arrangeMap;
    }

    // A polygon run: the series map element, its markers, its clipping run and its gizmo run.
    private static IPlotArrangeMap ArrangePolygonRun(
        IPlotArrangeMap arrangeMap,
        RadarArrangeContext context,
        ImmutableArray<RadarDataPoint> runPoints,
        bool isClosedRun,
        int seriesIndex,
        RadarPlotElementStyle? seriesStyle,
        SeriesPaint paint,
        ClippingAxisStyle clippingStyle,
        SeriesCollectors collectors)
    {
        Point origin = context.Origin;
        ImmutableArray<Point> clipBoundary = context.ClipBoundary;

        // Map elements use plot coordinates; gizmo geometry is localized to the component origin.
        var placements = runPoints.Select(point => GetVertexPlacement(context, point)).ToImmutableArray();
        // Placements are computed once and reused for the series points, clipping vertices,
        // markers and gizmo vertices, all in runPoints order.
        ImmutableArray<Point> points = placements.Select(p => p.Point).ToImmutableArray();
        foreach (var (_, placement) in placements)
            collectors.ClippingTracker.RegisterClipping(placement.Clipping);
        // The series polygon, the clipped hit geometry and the category pieces are all built
        // around the web's origo.
        Point unclippedCenter = context.Space.Origo;
        var clippingRun = new RadarClippingModule.RadarClippingRun(
            runPoints.Select((point, index) => new RadarClippingModule.RadarClippingVertex(
                point.CategoryIndex, placements[index].Point, placements[index].Placement.IsAboveMax)).ToImmutableArray(),
            isClosedRun);
        // The run goes both into the plot-wide clipping line and, through
        // CreateRunClippingFigures, into the figures painted with this series element.
        collectors.ClippingRuns.Add(clippingRun);
        var clippingFigures = CreateRunClippingFigures(clipBoundary, clippingStyle, clippingRun);
        arrangeMap = arrangeMap.Add(new RadarSeriesMapElement(points,
            runPoints, unclippedCenter, isClosedRun, paint.Fill, paint.Outline, paint.Thickness, paint.DashStyle, clipBoundary, paint.ZOrder,
            clippingFigures, clippingStyle));

        // Index i lines up across runPoints, placements, pointStyles, gizmo vertices and
        // categoryPieces.
        ImmutableArray<RadarPlotElementStyle?> pointStyles = runPoints.Select(point => ResolvePointStyle(point, seriesStyle)).ToImmutableArray();
        // A point gets a marker only when its style has a marker kind and no centred label hides
        // it.
        for (int i = 0; i < runPoints.Length; i++)
            if (ResolveVertexMarkerKind(runPoints[i], pointStyles[i]) != MarkerKind.None)
                arrangeMap = arrangeMap.Add(CreateMarker(placements[i].Point, runPoints[i], pointStyles[i], placements[i].Placement.IsAboveMax, paint.ZOrder));

        // One gizmo vertex per run point, clipped vertices included.
        int gizmoRunIndex = collectors.GizmoRuns.Count;
        // The capacity equals the point count and exactly that many vertices are added, which
        // MoveToImmutable requires.
        var gizmoVertices = ImmutableArray.CreateBuilder<RadarGizmoVertex>(runPoints.Length);
        for (int i = 0; i < runPoints.Length; i++)
            gizmoVertices.Add(new RadarGizmoVertex(Localize(placements[i].Point, origin), runPoints[i].NodePath,
                ResolveVertexMarkerKind(runPoints[i], pointStyles[i]),
                pointStyles[i]?.MarkerWidth ?? 0, pointStyles[i]?.MarkerHeight ?? 0,
                IsMandatoryDot: false, placements[i].Placement.IsAboveMax, paint.ZOrder, gizmoRunIndex));

        // The run clipped to the web boundary, used as the gizmo's hit geometry.
        (var clippedPoints, var clippedFigures) = RadarSeriesGeometry.ClipRun(
            points, unclippedCenter, isClosedRun, clipBoundary);

        // Per-category hit pieces, each with its point's own style.
        var categoryPieces = RadarCategoryGeometry.CreateCategoryPieces(
            points, unclippedCenter, isClosedRun, clipBoundary);
        // Also sized to the point count, so MoveToImmutable below succeeds; categoryPieces is read
        // by the same index.
        var categories = ImmutableArray.CreateBuilder<RadarGizmoCategory>(runPoints.Length);
        for (int i = 0; i < runPoints.Length; i++)
        {
            // Point styles override the run paint per category; a category is fill-hit-visible
            // only with a non-zero fill alpha, and outline-hit-visible only with a visible line
            // color and a positive thickness.
            Color styledFill = pointStyles[i]?.Fill ?? paint.Fill;
            Color styledLine = pointStyles[i]?.LineColor ?? paint.Outline;
            double styledThickness = pointStyles[i]?.LineThickness ?? paint.Thickness;
            categories.Add(new RadarGizmoCategory(
                runPoints[i].NodePath,
                LocalizePoints(categoryPieces[i].ClippedKite, origin),
                LocalizeFigures(categoryPieces[i].ClippedHalfEdges, origin),
                styledFill.A > 0,
                styledLine.A > 0 && styledThickness > 0,
                styledThickness));
        }

        // The run's hit flags are true if any category's flag is true, and its outline thickness
        // is the largest category thickness; both z-orders come from the series paint.
        collectors.GizmoRuns.Add(new RadarGizmoRun(seriesIndex, isClosedRun, gizmoVertices.MoveToImmutable(),
            LocalizePoints(clippedPoints, origin),
            LocalizeFigures(clippedFigures, origin),
            paint.Fill, paint.Outline, categories.Any(c => c.FillHitVisible), categories.Any(c => c.OutlineHitVisible),
            categories.Select(c => c.OutlineThickness).DefaultIfEmpty(paint.Thickness).Max(),
            paint.ZOrder, paint.ZOrder, gizmoRunIndex, categories.MoveToImmutable()));
        return arrangeMap;
    }

    // The value that decides where runs split; when normalizing, empty points count as zero only under TreatEmptyAsZero.
    private static double? GetRunCoordinateValue(RadarDataPoint point, RadarNormalization? normalization, bool treatEmptyAsZero)
    {
        // Without normalization the raw value is used, null included. With normalization a missing
        // value becomes 0 only under TreatEmptyAsZero, and a present value goes through
        // GetCoordinateValue, which may itself return null.
        if (normalization is null)
            return point.Value;

        if (point.Value is null)
            return treatEmptyAsZero ? 0 : null;

        return normalization.GetCoordinateValue(point);
    }

    /// <summary>
    /// Builds the gizmo layer: web gizmos for spokes, rings, the boundary, the origo, value lines,
    /// polygon fills and the clipping line only with at least three categories, and always one plot
    /// gizmo that references the runs and those web gizmos.
    /// </summary>
    private static IPlotArrangeMap AddGizmoElements(
        IPlotArrangeMap arrangeMap,
        RadarArrangeContext context,
        ImmutableArray<RadarGizmoRun> runs,
        RadarPlotVector vector,
        WebFigures figures)
    {
        var space = context.Space;
        int categoryCount = context.CategoryCount;
        var origin = context.Origin;

        // Gizmo geometry is relative to the component origin.
        Point center = Localize(space.Origo, origin);
        // runMax is the highest outline z-order of any run, 0 without runs; every gizmo z-order is
        // relative to it.
        int runMax = runs
            .Select(r => r.OutlineZOrder)
            .DefaultIfEmpty(0)
            .Max();

        // The rotation target receives spoke and boundary figures only when their resolved stroke
        // is positive; a null visual resolves to the fallback stroke of 0.75 and still passes
        // them.
        var spokeFigures = ResolveWebLineStyle(vector.SpokeVisual).StrokeWidth > 0
            ? figures.Spokes
            : ImmutableArray<RadarWebFigure>.Empty;
        var ringFigures = ResolveWebLineStyle(vector.RingVisual).StrokeWidth > 0
            ? figures.Boundary  // the boundary web is the web's outer circumference
            : ImmutableArray<RadarWebFigure>.Empty;
        // One rotation target is shared by every gizmo, so all of them rotate the same web.
        var rotation = new RadarRotationTarget(
            context.PlotKey, center, context.StartAngle, context.StartAngleSteps, categoryCount, runs, space.Radius,
            spokeFigures, ringFigures);

        RadarWebGizmoMapElement? origoGizmo = null;
        RadarWebGizmoMapElement? reservedClippingWebGizmo = null;
        var valueLineGizmos = ImmutableArray.CreateBuilder<RadarWebGizmoMapElement>();
        var webLineGizmos = ImmutableArray.CreateBuilder<RadarWebGizmoMapElement>();
        if (categoryCount >= c_minCategoriesForClipping)
        {
            arrangeMap = AddWebGizmoElement(arrangeMap, space, RadarWebGroup.Spokes, vector.SpokeVisual,
                figures.Spokes, runMax + c_spokeGizmoZOffset, rotation, webLineGizmos);
            arrangeMap = AddWebGizmoElement(arrangeMap, space, RadarWebGroup.Rings, vector.RingVisual,
                figures.Rings, runMax + c_ringGizmoZOffset, rotation, webLineGizmos);
            arrangeMap = AddBoundaryGizmoElement(arrangeMap, space, vector.RingVisual,
                runMax + c_boundaryGizmoZOffset, rotation);

            // figures.Origo is empty whenever ArrangeOrigo did not draw, so a hidden origo line
            // gets no gizmo and no fill layer.
            if (vector.OrigoLineVisual is { } origoVisual && origoVisual.LineThickness > 0
                && !figures.Origo.IsDefaultOrEmpty)
            {
                origoGizmo = new RadarWebGizmoMapElement(space.Bounds, runMax + c_origoGizmoZOffset,
                    RadarWebGroup.Origo, origoVisual.NodePath, figures.Origo, origoVisual.LineThickness, rotation);
                arrangeMap = arrangeMap.Add(origoGizmo);
            }

            // Polygon fills of the origo and of the value lines, added from the largest radius inward.
            var polygonFillLayers = new List<(double Radius, RadarWebGizmoMapElement MapElement)>();
            // The origo fill layer reuses the origo gizmo's node path and carries no stroke
            // figures, only the fill polygon.
            if (origoGizmo is not null && vector.OrigoFillColor is { } origoFill && origoFill.A > 0 && figures.Origo[0].Points.Length >= c_minCategoriesForClipping)
                polygonFillLayers.Add((PolygonRadius(figures.Origo[0].Points, center), new RadarWebGizmoMapElement(
                    space.Bounds, runMax + c_polygonFillGizmoZOffset, RadarWebGroup.PolygonFill,
                    origoGizmo.NodePath, [], 0, rotation, fillPolygon: figures.Origo[0].Points)));
            foreach (var (line, figure) in figures.ValueLines)
            {
                // Value lines whose path lacks a ValueLineAuxiliaryAnnotation get neither a line
                // gizmo nor a fill layer.
                if (line.Path.Current.Annotation is not ValueLineAuxiliaryAnnotation annotation)
                    continue;

                var valueLineTarget = new RadarValueLineTarget(
                    annotation.AuxiliaryKey, line.Value, space.ValueAxis, center, context.Inverted, line.LabelNumberFormat);
                valueLineGizmos.Add(new RadarWebGizmoMapElement(
                    space.Bounds, runMax, RadarWebGroup.ValueLine,
                    line.Path, [figure], line.LineThickness, rotation, valueLine: valueLineTarget));
                // Each value-line gizmo is added to the map and also kept for the plot gizmo.
                arrangeMap = arrangeMap.Add(valueLineGizmos[^1]);
                if (line.FillColor.A > 0 && figure.Points.Length >= c_minCategoriesForClipping)
                    polygonFillLayers.Add((PolygonRadius(figure.Points, center), new RadarWebGizmoMapElement(
                        space.Bounds, runMax + c_polygonFillGizmoZOffset, RadarWebGroup.PolygonFill,
                        line.Path, [], 0, rotation, valueLineTarget, figure.Points)));
            }
            // Layers are added in descending radius order, so a value line at distance 80 is added
            // before the origo fill at distance 40.
            foreach (var (_, layerMapElement) in polygonFillLayers.OrderByDescending(static x => x.Radius))
                arrangeMap = arrangeMap.Add(layerMapElement);

            // Clipping-line gizmo; without a stroke its hit width is the marker size.
            if (vector.ClippingAxisStyle.NodePath is { } clippingPath &&
                !figures.Clipping.IsEmpty)
            {
                var clippingStyle = vector.ClippingAxisStyle;
                // Example: a marker-only clipping style with zero thickness takes its hit width
                // from the MarkerSize of a throw-away RadarClippingLineMapElement built from the
                // same figures.
                double clippingThickness = clippingStyle.LineThickness > 0
                    ? clippingStyle.LineThickness
                    : new RadarClippingLineMapElement(figures.Clipping, clippingStyle).MarkerSize;
                // The clipping figures are still in plot coordinates here, so they are localized
                // before the gizmo stores them.
                reservedClippingWebGizmo = new RadarWebGizmoMapElement(
                    space.Bounds, runMax, RadarWebGroup.ClippingLine,
                    clippingPath, LocalizeWebFigures(figures.Clipping, origin), clippingThickness, rotation);
                arrangeMap = arrangeMap.Add(reservedClippingWebGizmo);
            }
        }

        // The plot gizmo is added even below three categories, then with a null origo gizmo, a
        // null clipping gizmo and empty value-line and web-line lists.
        arrangeMap = arrangeMap.Add(new RadarPlotGizmoMapElement(
            space.Bounds, runMax, runs, rotation, origoGizmo, valueLineGizmos.ToImmutable(), reservedClippingWebGizmo,
            webLineGizmos.ToImmutable()));
        return arrangeMap;
    }

    // Web gizmo for rings or spokes; spokes get one even without a stroke.
    private static IPlotArrangeMap AddWebGizmoElement(
        IPlotArrangeMap arrangeMap,
        RadarPlotSpace space,
        RadarWebGroup group,
        GridlineVisual? visual,
        ImmutableArray<RadarWebFigure> figures,
        int zOffset,
        RadarRotationTarget rotation,
        ImmutableArray<RadarWebGizmoMapElement>.Builder webLines)
    {
        // A gizmo added here is also collected in webLines, so the plot gizmo can reference it.
        if (visual is null)
            return arrangeMap;

        if (figures.IsDefaultOrEmpty)
            return arrangeMap;
        // Rings with zero or negative thickness get no gizmo.
        if (visual.LineThickness <= 0 && group != RadarWebGroup.Spokes)
            return arrangeMap;

        var element = new RadarWebGizmoMapElement(space.Bounds, zOffset,
            group, visual.NodePath, figures, visual.LineThickness, rotation);
        webLines.Add(element);
        return arrangeMap.Add(element);
    }

    /// <summary>
    /// Added whenever a ring visual exists, even with zero thickness; it carries no figures of its
    /// own and uses the ring visual's node path.
    /// </summary>
    private static IPlotArrangeMap AddBoundaryGizmoElement(
        IPlotArrangeMap arrangeMap,
        RadarPlotSpace space,
        GridlineVisual? ringVisual,
        int zOffset,
        RadarRotationTarget rotation)
    {
        if (ringVisual is null)
            return arrangeMap;

        return arrangeMap.Add(new RadarWebGizmoMapElement(space.Bounds, zOffset,
            RadarWebGroup.Boundary, ringVisual.NodePath, [], ringVisual.LineThickness, rotation));
    }

    /// <summary>
    /// Callers invoke this only after ResolveVertexMarkerKind returned a kind other than None,
    /// which requires a non-null style.
    /// </summary>
    private static RadarMarkerMapElement CreateMarker(Point location, RadarDataPoint dataPoint, RadarPlotElementStyle? style, bool isSuppressed, int zOrder) =>
        new(location, dataPoint, style.MarkerKind, style.MarkerFill, style.MarkerWidth, style.MarkerHeight, isSuppressed, zOrder);

    /// <summary>
    /// A point's own style wins only when it is a RadarPlotElementStyle; any other style type falls
    /// back to the series style.
    /// </summary>
    private static RadarPlotElementStyle? ResolvePointStyle(RadarDataPoint point, RadarPlotElementStyle? seriesStyle) =>
        point.Style as RadarPlotElementStyle ?? seriesStyle;

    private static bool HasCenteredLabel(RadarDataPoint point) =>
        point.Label?.LabelPlacement is LabelPlacementPointCenter;

    // A label centred on the point hides its marker.
    private static MarkerKind ResolveVertexMarkerKind(RadarDataPoint point, RadarPlotElementStyle? style) =>
        HasCenteredLabel(point) ? MarkerKind.None : style?.MarkerKind ?? MarkerKind.None;

    /// <summary>
    /// A normalized point whose value exists but has no normalized coordinate is pinned to the
    /// origo with no clipping; every other point goes through ResolveEffectiveValue, its own
    /// inversion flag and GetRadialPlacement.
    /// </summary>
    private static (Point Point, RadialPlacement Placement) GetVertexPlacement(RadarArrangeContext context, RadarDataPoint point)
    {
        var space = context.Space;
        var normalization = context.Normalization;
        double? numericValue = normalization is null
            ? point.Value
            : normalization.GetCoordinateValue(point);
        if (normalization is not null && point.Value is not null && numericValue is null)
            return (GetSpokePoint(context, point.CategoryIndex, 0.0), new RadialPlacement(0.0, false, ClippingLocation.None));

        // The inversion flag comes from the point itself, not from the context.
        double modeled = RadarGeometryModule.ApplyInversion(
            RadarGeometryModule.ResolveEffectiveValue(numericValue, context.TreatEmptyAsZero),
            point.IsInverted, space.ValueAxis.MinValue, space.ValueAxis.MaxValue);
        var placement = GetRadialPlacement(space, modeled, context.CategoryCount);
        // Clipping is reported on the stored value, so an inverted point swaps it
        var clipping = point.IsInverted ? RadarClippingModule.Invert(placement.Clipping) : placement.Clipping;
        placement = placement with { Clipping = clipping };
        // The result lies on the point's own spoke, at the placement distance.
        return (GetSpokePoint(context, point.CategoryIndex, placement.Distance), placement);
    }

    // Below MinValue a vertex sits on the origo; distances stay non-negative.
    private static RadialPlacement GetRadialPlacement(RadarPlotSpace space, double renderedValue, int categoryCount)
    {
        // A NaN value gives distance 0, no above-maximum flag and no clipping location.
        if (double.IsNaN(renderedValue))
            return new RadialPlacement(0.0, false, ClippingLocation.None);

        var axis = space.ValueAxis;
        var clipping = ValueAxisExtensions.CalculateClippingLocation(axis, renderedValue);
        // Below three categories the clipped position is used and never flagged above the maximum;
        // a negative or non-finite position becomes 0.
        if (categoryCount < c_minCategoriesForClipping)
        {
            double clipped = space.ValueClippedPosition(renderedValue).Position;
            return new RadialPlacement(IsFinite(clipped) ? Math.Max(clipped, 0) : 0, IsAboveMax: false, clipping);
        }

        // The minimum flag is tested first, so a value clipped at the minimum always sits on the
        // origo.
        if (clipping.HasFlag(ClippingLocation.Minimum))
            return new RadialPlacement(0, false, clipping);

        if (clipping.HasFlag(ClippingLocation.Maximum))
        {
            // Above MaxValue: the unclipped distance, flagged as above the maximum.
            double boundaryDistance = space.ValueUnclippedPosition(renderedValue);
            // Example: a radius of 100 gives a fallback distance of 200.
            if (!IsFinite(boundaryDistance))
                boundaryDistance = space.Radius * c_aboveMaxOverflowFactor;
            return new RadialPlacement(boundaryDistance, true, clipping);
        }

        // In-range values use the unclipped position, floored at 0.
        return new RadialPlacement(
            Math.Max(space.ValueUnclippedPosition(renderedValue), 0), IsAboveMax: false, clipping);
    }

    /// <summary>
    /// True only for real numbers, so NaN and both infinities are rejected.
    /// </summary>
    private static bool IsFinite(double value) => !double.IsNaN(value) && !double.IsInfinity(value);

    /// <summary>
    /// One spoke per category, from the origo to the full radius, drawn with the resolved web
    /// style; each figure is an open two-point line relative to the component origin.
    /// </summary>
    private static IPlotArrangeMap ArrangeSpokes(
        IPlotArrangeMap arrangeMap,
        RadarArrangeContext context,
        GridlineVisual spokeVisual,
        out ImmutableArray<RadarWebFigure> figures)
    {
        RadarPlotSpace space = context.Space;
        int categoryCount = context.CategoryCount;
        var style = ResolveWebLineStyle(spokeVisual);
        var color = style.Color;
        double thickness = style.StrokeWidth;
        var dashStyle = style.DashStyle;
        int zOrder = style.ZOrder;
        var origin = context.Origin;

        // Capacity equals the category count and one figure is added per category, as
        // MoveToImmutable requires.
        var webFigures = ImmutableArray.CreateBuilder<RadarWebFigure>(categoryCount);
        for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
        {
            var point = GetSpokePoint(context, categoryIndex, space.Radius);
            arrangeMap = arrangeMap.Add(new RadarSpokeMapElement(space.Origo, point, color, thickness, dashStyle, zOrder));
            webFigures.Add(new RadarWebFigure([Localize(space.Origo, origin), Localize(point, origin)], IsClosed: false));
        }

        figures = webFigures.MoveToImmutable();
        return arrangeMap;
    }

    // The value axis line, from the origo straight up over the radius.
    private static RadarValueAxisLineMapElement CreateValueAxisLine(RadarPlotSpace space, IValueAxisVisual valueAxisVisual)
    {
        // The axis line is as long as the radius and its hit box is the line's bounds inflated by
        // the axis box margin.
        Point bottom = space.Origo;
        Point top = space.Origo + (Vector.Up * space.Radius);
        return new RadarValueAxisLineMapElement(valueAxisVisual, bottom, top,
            Rectangle.From([bottom, top]).Inflate(c_axisBoxMargin));
    }

    // The rail left of the web, moved further left past labels it would overlap,
    // and never shorter than c_minimumRailLength.
    private static RadarRailMapElement CreateRail(RadarPlotSpace space, IValueAxisVisual valueAxisVisual,
        double webLeftExtent, ImmutableArray<Rectangle> leftLabels, ISyntaxNodePath? spokeNodePath, bool inverted)
    {
        // The rail starts a fixed gap left of the web; if any collected label's right edge comes
        // within 8 units of that x, the rail moves left of the leftmost collected label by the
        // same gap.
        double railX = webLeftExtent - c_axisBoxMargin - 4 - 5;
        if (!leftLabels.IsDefaultOrEmpty && leftLabels.Any(label => label.Right + 8 > railX))
            railX = leftLabels.Min(label => label.Left) - c_axisBoxMargin - 4 - 5;

        Point bottom = new(railX, space.Origo.Y);
        // The rail's length is the larger of the radius and 96: a radius of 60 gives 96, a radius
        // of 150 gives 150.
        Point top = bottom + (Vector.Up * Math.Max(space.Radius, c_minimumRailLength));
        // The rail's ticks come from the same RingTickValues call as the rings, with the same
        // inversion flag.
        var ticks = RadarGeometryModule.RingTickValues(space.ValueAxis, inverted);
        return new RadarRailMapElement(space.ValueAxis, valueAxisVisual, Rectangle.From([bottom, top]).Inflate(c_axisBoxMargin),
            bottom, top, ticks, spokeNodePath);
    }

    /// <summary>
    /// These wrappers read the origo, category count and start angle from the context, so rings,
    /// spokes and labels are built from the same angles.
    /// </summary>
    private static ImmutableArray<Point> CreatePolygonVertices(RadarArrangeContext context, double distance) =>
        RadarWebGeometryModule.CreatePolygonVertices(context.Space.Origo, context.CategoryCount, context.StartAngle, distance);

    private static int GetCategoryCount(RadarPlotVector vector) => RadarWebGeometryModule.GetCategoryCount(vector.Series);

    private static Vector GetSpokeDirection(RadarArrangeContext context, int categoryIndex) =>
        RadarWebGeometryModule.GetSpokeDirection(categoryIndex, context.CategoryCount, context.StartAngle);

    private static Point GetSpokePoint(RadarArrangeContext context, int categoryIndex, double distance) =>
        RadarWebGeometryModule.GetSpokePoint(context.Space.Origo, categoryIndex, context.CategoryCount, context.StartAngle, distance);

    /// <summary>
    /// Adds an anchor and a label per category that has a label with a usable measured size.
    /// </summary>
    private static IPlotArrangeMap ArrangeCategoryLabels(
        IPlotArrangeMap arrangeMap,
        RadarArrangeContext context,
        RadarPlotVector vector)
    {
        RadarPlotSpace space = context.Space;
        int categoryCount = context.CategoryCount;
        var labels = vector.CategoryLabels;
        if (labels.IsDefaultOrEmpty)
            return arrangeMap;

        // Labels beyond the category count, or categories beyond the label list, are ignored.
        for (int categoryIndex = 0; categoryIndex < categoryCount && categoryIndex < labels.Length; categoryIndex++)
        {
            var label = labels[categoryIndex];
            if (label is null)
                continue;

            // The size is measured from the radius and the category count rather than taken from
            // the label, and empty or non-finite sizes skip the label.
            var measured = RadarLabelLayoutModule.MeasureCategoryLabel(label, space.Radius, categoryCount);
            if (measured.Width <= 0.0 || measured.Height <= 0.0 || !IsFinite(measured.Width) || !IsFinite(measured.Height))
                continue;

            var direction = GetSpokeDirection(context, categoryIndex);
            var tip = space.Origo + (direction * space.Radius);

            // Manual placement is resolved from the anchor; otherwise the label sits outside the spoke tip.
            var nodePath = label.Element.NodePath;
            // The anchor carries the category key from the label's node path and no series key.
            var anchor = new RadarLabelAnchorMapElement(
                nodePath, nodePath, null, nodePath.GetPlotCategoryKey(), space.Origo, direction, space.Radius, tip);
            arrangeMap = arrangeMap.Add(anchor)
            .Add(label.LabelPlacement is LabelPlacementManualRadar manual
                ? CreateManualLabelMapElement(
                    RadarLabelPlacementModule.Forward(anchor, manual), tip, label, measured,
                    label.LineThickness > 0)
                : CreateCategoryLabelMapElement(space.Origo, tip, direction, space.Radius, label, measured));
        }

        return arrangeMap;
    }

    /// <summary>
    /// The margin is radius × 0.1, so a radius of 150 gives 15. The box starts with its top-left at
    /// the tip and is shifted so that its edge anchor facing the spoke lands on tip + direction ×
    /// margin.
    /// </summary>
    private static LabelMapElement CreateCategoryLabelMapElement(
        Point center,
        Point tip,
        Vector direction,
        double radius,
        ChartLabel label,
        Size labelSize)
    {
        var margin = radius * c_labelMargin;
        // Alignment-derived gap rule
        var bounds = new Rectangle(tip, labelSize);
        var localAnchor = LabelMapElementModule.CalculateLocalEdgeAnchor(labelSize, direction);
        bounds = bounds.Offset((direction * margin) - localAnchor);
        var targetAnchor = LabelMapElementModule.CalculateGlobalAnchorPoint(
            new Rectangle(tip, Size.Empty),
            -direction);

        // The anchoring circle is the web circle itself, unlike point labels, which anchor on a
        // zero-radius circle at the vertex.
        var anchoring = new LabelAnchoring(
            new CirclePrimitive(new Circle(center, radius)),
            (targetAnchor - (bounds.Point + localAnchor)).Length(),
            localAnchor,
            false,
            false,
            targetAnchor);

        return LabelMapElement.Create(label, bounds).WithAnchoring(anchoring, null);
    }

    private static IPlotArrangeMap ArrangeValueAxisLabels(
        IPlotArrangeMap arrangeMap,
        RadarArrangeContext context,
        RadarPlotVector vector,
        RadarValueAxisLabelMode mode)
    {
        // Nothing is drawn in Hidden mode or without a value-axis visual.
        if (mode == RadarValueAxisLabelMode.Hidden || vector.ValueAxisVisual is null)
            return arrangeMap;

        var space = context.Space;
        int categoryCount = context.CategoryCount;
        double startAngle = context.StartAngle;
        bool inverted = context.Inverted;
        var axis = space.ValueAxis;
        var template = vector.ValueAxisVisual.LabelTemplate;
        // Every tick label uses the same decimal count.
        int labelDecimals = ResolveTickLabelDecimals(axis);
        var ringTickValues = RadarGeometryModule.RingTickValues(axis, inverted);
        // All mode labels every mid-spoke; otherwise only the first one.
        var spokeDirections = mode == RadarValueAxisLabelMode.All
            ? [.. Enumerable.Range(0, categoryCount).Select(i => RadarWebGeometryModule.GetMidSpokeDirection(i, categoryCount, startAngle))]
            : ImmutableArray.Create(RadarWebGeometryModule.GetMidSpokeDirection(
                RadarWebGeometryModule.GetFirstMidSpokeIndex(categoryCount, startAngle), categoryCount, startAngle));

        // Labels sit inside the polygon: inner radius = outer radius × cos(π / CategoryCount).
        double innerFactor = categoryCount < c_minCategoriesForClipping
            ? 1.0
            : Math.Cos(Math.PI / categoryCount);

        // Rings from the outermost inward.
        var rings = ringTickValues
            .Select(tick => (Tick: tick, Distance: space.ValueClippedPosition(tick).Position))
            .Where(x => IsFinite(x.Distance))
            .OrderByDescending(x => x.Distance);

        // placed tracks the tick labels from this call, while the map query catches labels from
        // earlier steps.
        var placed = new List<Rectangle>();
        // Outer rings go first, so when labels collide the outer ones keep their place.
        foreach (var ring in rings)
        {
            // Modeled value at the displayed radius, so inverted axes show the underlying stored number.
            double modeled = RadarGeometryModule.ApplyInversion(ring.Tick, inverted, axis.MinValue, axis.MaxValue);
            // A null label from the template skips that ring on every spoke.
            var label = template.CreateLabel(modeled, labelDecimals);
            if (label is null)
                continue;

            // Example: six categories give cos(π/6) ≈ 0.866, so a ring at distance 100 is labelled
            // at 86.6 along the mid-spoke direction; fewer than three categories use factor 1.
            double labelRadius = ring.Distance * innerFactor;
            foreach (var direction in spokeDirections)
            {
                // A label that collides with a placed tick label or another label is skipped.
                var element = CreateInnerPointLabelMapElement(
                    space.Origo + (direction * labelRadius), direction, c_valueAxisLabelMargin, labelRadius, label, label.Size);
                var footprint = element.Bounds.Inflate(c_labelCollisionPadding);
                if (placed.Any(x => x.CollidesWith(footprint)) ||
                    arrangeMap.BoundingBoxCollisions(footprint, x => x is LabelMapElement).Any())
                    continue;

                placed.Add(element.Bounds);
                arrangeMap = arrangeMap.Add(element);
            }
        }

        return arrangeMap;
    }

    // The major tick's decimals, widened to those of a fractional MinValue.
    private static int ResolveTickLabelDecimals(IValueAxis valueAxis)
    {
        // Example: MinValue −2.25 gives a fraction of 0.25, because Math.Truncate moves toward
        // zero, so the result is at least RequiredDecimals(0.25).
        int decimals = ValueAxisModule.RequiredDecimals(valueAxis.MajorTick);
        double bound = valueAxis.MinValue;
        if (!IsFinite(bound))
            return decimals;

        // An integer bound adds no decimals.
        double fraction = Math.Abs(bound - Math.Truncate(bound));
        return fraction == 0 ? decimals : Math.Max(decimals, ValueAxisModule.RequiredDecimals(fraction));
    }

    // Point labels are anchored at the vertex, with its distance clamped to the web radius.
    private static IPlotArrangeMap ArrangePointLabels(
        IPlotArrangeMap arrangeMap,
        RadarArrangeContext context,
        RadarPlotVector vector)
    {
        // Walks every point of every series; points without a label, without a value, without a
        // normalized coordinate, or with an empty or non-finite label size get no label.
        RadarPlotSpace space = context.Space;
        var normalization = context.Normalization;
        var labelMargin = space.Radius * c_labelMargin;

        foreach (var series in vector.Series)
        foreach (RadarDataPoint dataPoint in series.Points)
        {
            if (dataPoint.Label is null)
                continue;

            // Empty points and points without a normalized coordinate get no label.
            if (dataPoint.Value is null)
                continue;
            if (normalization is not null && normalization.GetCoordinateValue(dataPoint) is null)
                continue;

            Size labelSize = dataPoint.Label.Size;
            if (labelSize.Width <= 0 || labelSize.Height <= 0 || !IsFinite(labelSize.Width) || !IsFinite(labelSize.Height))
                continue;

            var direction = GetSpokeDirection(context, dataPoint.CategoryIndex);
            var placement = GetVertexPlacement(context, dataPoint).Placement;
            // Example: an above-maximum vertex at distance 180 on a radius-150 web is labelled at
            // 150, and a default-placed label there flips inward.
            double displayRadius = Math.Min(Math.Max(placement.Distance, 0.0), space.Radius);
            var anchorOnPoint = space.Origo + (direction * displayRadius);
            // The anchor carries both keys from the point's node path, so manual placement can be
            // resolved per series and per category.
            var (categoryKey, seriesKey) = dataPoint.NodePath.GetPlotCategoryAndSeriesKey();
            var anchor = new RadarLabelAnchorMapElement(
                dataPoint.Label.Element.NodePath, dataPoint.NodePath, seriesKey, categoryKey,
                space.Origo, direction, displayRadius, anchorOnPoint);
            // Manual, inner and centred placements are honoured as given; any other placement goes
            // outward unless the point sits on the circumference.
            arrangeMap = arrangeMap.Add(dataPoint.Label.LabelPlacement switch
                {
                    LabelPlacementManualRadar manual => CreateManualPointLabelMapElement(
                        RadarLabelPlacementModule.Forward(anchor, manual), anchorOnPoint,
                        dataPoint.Label, labelSize, labelMargin, dataPoint.Label.LineThickness > 0),
                    LabelPlacementPointInner => CreateInnerPointLabelMapElement(
                        anchorOnPoint, direction, labelMargin, displayRadius, dataPoint.Label, labelSize),
                    LabelPlacementPointCenter => CreateCenterPointLabelMapElement(
                        anchorOnPoint, dataPoint.Label, labelSize),
                    // Labels on the web circumference flip inward.
                    _ => displayRadius >= space.Radius - c_ringLabelFlipEpsilon
                        ? CreateInnerPointLabelMapElement(
                            anchorOnPoint, direction, labelMargin, displayRadius, dataPoint.Label, labelSize)
                        : CreatePointLabelMapElement(
                            anchorOnPoint, direction, labelMargin, dataPoint.Label, labelSize),
                })
                .Add(anchor);
        }

        return arrangeMap;
    }

    /// <summary>
    /// Same box geometry as the category labels, but the gap is passed in and the anchoring uses a
    /// zero-radius circle at the vertex.
    /// </summary>
    private static LabelMapElement CreatePointLabelMapElement(
        Point vertex,
        Vector direction,
        double margin,
        ChartLabel label,
        Size labelSize)
    {
        // Alignment-derived gap rule
        var bounds = new Rectangle(vertex, labelSize);
        var localAnchor = LabelMapElementModule.CalculateLocalEdgeAnchor(labelSize, direction);
        bounds = bounds.Offset((direction * margin) - localAnchor);
        var targetAnchor = LabelMapElementModule.CalculateGlobalAnchorPoint(
            new Rectangle(vertex, Size.Empty),
            -direction);

        var anchoring = new LabelAnchoring(
            new CirclePrimitive(new Circle(vertex, 0d)),
            (targetAnchor - (bounds.Point + localAnchor)).Length(),
            localAnchor,
            false,
            false,
            targetAnchor);

        return LabelMapElement.Create(label, bounds).WithAnchoring(anchoring, null);
    }

    // Inward mirror of CreatePointLabelMapElement: the label sits inside the web, along the
    // inward spoke, with its centre no farther in than the origo.
    private static LabelMapElement CreateInnerPointLabelMapElement(
        Point vertex,
        Vector direction,
        double margin,
        double displayRadius,
        ChartLabel label,
        Size labelSize)
    {
        // Mirrors the outward placement with the spoke direction reversed, so the box's edge
        // anchor sits margin units inward from the vertex.
        var inwardDirection = -direction;
        var bounds = new Rectangle(vertex, labelSize);
        var localAnchor = LabelMapElementModule.CalculateLocalEdgeAnchor(labelSize, inwardDirection);
        bounds = bounds.Offset((inwardDirection * margin) - localAnchor);

        // Slide back along the spoke when the label centre would pass the origo.
        double clearance = Vector.Dot(bounds.Center - vertex, inwardDirection);
        // Example: displayRadius 10 and a box centre 16 units inward give clearance 16, so the box
        // moves 6 back along the spoke and its centre projects onto the origo.
        if (clearance > displayRadius)
            bounds = bounds.Offset(direction * (clearance - displayRadius));

        // The target anchor uses the outward direction, the opposite of the one used for
        // placement.
        var targetAnchor = LabelMapElementModule.CalculateGlobalAnchorPoint(
            new Rectangle(vertex, Size.Empty),
            direction);

        var anchoring = new LabelAnchoring(
            new CirclePrimitive(new Circle(vertex, 0d)),
            (targetAnchor - (bounds.Point + localAnchor)).Length(),
            localAnchor,
            false,
            false,
            targetAnchor);

        return LabelMapElement.Create(label, bounds).WithAnchoring(anchoring, null);
    }

    // The leader is drawn only when the connector is on and the layout module calls for it.
    private static LabelMapElement CreateManualPointLabelMapElement(
        Point labelCenter,
        Point anchorVertex,
        ChartLabel label,
        Size labelSize,
        double margin,
        bool connectorOn)
    {
        // These bounds are used only to decide whether a leader is drawn;
        // CreateManualLabelMapElement centres the box the same way.
        var bounds = Rectangle.CenteredOn(labelCenter, labelSize);
        bool drawLine = connectorOn && RadarLabelLayoutModule.ShouldDrawLeader(anchorVertex, bounds, margin);
        return CreateManualLabelMapElement(labelCenter, anchorVertex, label, labelSize, drawLine);
    }

    // A centred label sits on the vertex without a leader.
    private static LabelMapElement CreateCenterPointLabelMapElement(Point vertex, ChartLabel label, Size labelSize) =>
        CreateManualLabelMapElement(vertex, vertex, label, labelSize, false);

    private static LabelMapElement CreateManualLabelMapElement(
        Point labelCenter,
        Point anchorVertex,
        ChartLabel label,
        Size labelSize,
        bool drawLine)
    {
        // The box is centred on labelCenter, and the anchoring points at anchorVertex, with a
        // leader only when drawLine is true.
        var bounds = Rectangle.CenteredOn(labelCenter, labelSize);
        var anchoring = LabelAnchoring.Create(anchorVertex, bounds, drawLine, anchorVertex);
        return LabelMapElement.Create(label, bounds).WithAnchoring(anchoring, null);
    }
}
