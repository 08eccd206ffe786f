/*
 * Moves automatic radar-chart category and value labels so they stop overlapping each other,
 * frozen labels and visible markers, and narrows wrapping category labels to fit a sector. Arrange
 * first seeds side-by-side or stacked positions for value labels that share an anchor. It then
 * places category labels, adds marker bounds to the obstacle list, and places value labels. Each
 * placement searches a grid of offsets along and across the label's spoke, scoring displacement,
 * plot overflow and crossings by the would-be leader line, and falls back to slot searches when no
 * grid position is free. The occupied and leader lists grow as labels are placed, so placement
 * order decides which label yields.
 */
using Dratanor.Elements.Controls;
using Dratanor.Elements.Results;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Spaces;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

public static class RadarLabelLayoutModule
{
    /// <summary>
    /// Clearance kept between any two rectangles: Collides grows obstacles by it, and the fallbacks
    /// and coincident separation add it explicitly.
    /// </summary>
    private const double c_gap = 2.5;
    private const double c_epsilon = 1E-8;
    private const int c_minimumPolygonCategories = 3;
    // Very large label sets are left with their original rendering.
    private const int c_maximumLabelCount = 256;
    private const double c_minimumWrapFontSize = 8;
    private const double c_wrapWidthInFontSizes = 4;
    private const double c_chordSlack = 1.1;
    private const double c_maximumWrapWidth = 160;
    private const double c_lineWidthPadding = 2;
    private const double c_leaderDistanceTolerance = 4;
    private const double c_minimumStep = 3;
    private const double c_maximumStep = 8;
    private const double c_minimumReach = 48;
    private const double c_maximumReach = 120;
    private const double c_minimumCategoryTangentReach = 12;
    // Keep enough tangential distance for compact labels, but leave an explicit
    // angular gap so adjacent sectors and leaders remain legible.
    private const double c_categorySectorShare = 0.75;
    private const double c_inwardPenalty = 2;
    private const double c_outsidePlotPenalty = 2;
    private const double c_obstacleCrossingPenalty = 400;
    // A leader is decorative detail, while visually piercing a nearby label is
    // severe. Keep this below an obstacle crossing, but greater than nearly any
    // extra distance a value probe should travel to stay visually clean.
    private const double c_leaderCrossingPenalty = 200;
    // Collision rectangles deliberately touch at their edges once a probe has
    // met the required gap. Use an absolute-small nudge so border-adjacent
    // labels or markers are not reported overlapping by floating-point equality.
    private const double c_contactNudge = 0.01;
    /// <summary>
    /// Squared distance, so anchors within 0.5 units count as the same point.
    /// </summary>
    private const double c_coincidentAnchorDistanceSquared = 0.25;

    public static Size MeasureCategoryLabel(ChartLabel label, double radius, int categoryCount)
    {
        var unbounded = label.Size;
        // Only apply width pressure to a wrapping TextFlow; other labels
        // remain untouched.
        if (label.Element.Child is not TextFlow textFlow || textFlow.PreventWrapping())
            return unbounded;

        // Do not squeeze labels until letters become unreadable. Under heavy
        // constraint, accept a taller and somewhat wider wrap instead.
        var fontSize = Math.Max(c_minimumWrapFontSize, textFlow.FindLargestFontSize());
        var minimumWidth = c_wrapWidthInFontSizes * fontSize;
        // The cap is the chord between adjacent spokes stretched by the slack factor: radius 100
        // with 6 categories gives 2·100·1.1·sin(π/6) = 110, and fewer than three categories are
        // treated as three.
        var velocityTangentialWidth = 2 * radius * c_chordSlack * Math.Sin(Math.PI / Math.Max(c_minimumPolygonCategories, categoryCount));
        // Kept between four font sizes and 160, except that the readable minimum wins when it
        // exceeds 160; a 12-point font gives a lower bound of 48, so 110 stands.
        var width = Math.Clamp(velocityTangentialWidth, minimumWidth, Math.Max(minimumWidth, c_maximumWrapWidth));
        if (unbounded.Width <= width) return unbounded;

        var measured = label.Element.Measure(new Size(width, double.PositiveInfinity));
        // The returned width follows the widest laid-out line plus padding rather than the
        // constraint; with no line data the fallback makes desiredWidth equal the measured width.
        var measuredLineWidth = measured.Children
            .Select(x => x.Data)
            .OfType<TextFlow.ArrangeResult>()
            .SelectMany(x => x.Blocks)
            .SelectMany(x => x.Lines)
            .Select(x => x.Width)
            .DefaultIfEmpty(measured.DesiredSize.Width - c_lineWidthPadding)
            .Max();
        var desiredWidth = measuredLineWidth + c_lineWidthPadding;
        return new Size(Math.Max(measured.DesiredSize.Width, desiredWidth), measured.DesiredSize.Height);
    }

    public static IPlotArrangeMap Arrange(
        IPlotArrangeMap map, RadarPlotSpace space, RadarPlotVector vector)
    {
        var center = space.Origo;
        var radius = space.Radius;
        // Membership decides the role: a label in categories is placed as a category, one only in
        // points as a value label, and any other label stays where it is.
        var categories = vector.CategoryLabels.Where(x => x != null).ToHashSet();
        var points = vector.Series.SelectMany(x => x.Points).Select(x => x.Label)
            .Where(x => x != null).ToHashSet();
        var labels = map.OfType<LabelMapElement>().ToArray();
        // Above the limit the map is returned unchanged.
        if (labels.Length > c_maximumLabelCount) return map;
        var frozenLabels = labels.Where(x => x.IsManual || (!categories.Contains(x.ChartLabel) && !points.Contains(x.ChartLabel))).ToArray();
        // Obstacles start as frozen labels only; markers and dots are added after the category
        // pass, so category labels avoid frozen labels and each other but not markers, while value
        // labels avoid all three.
        List<Rectangle> occupied = frozenLabels
            .Select(x => x.Bounds)
            .ToList();
        List<Rectangle> frozenMarkers = [.. map.OfType<RadarMarkerMapElement>().Where(x => !x.IsSuppressed).Select(x => x.Bounds), .. map.OfType<RadarDotMapElement>().Where(x => !x.IsSuppressed).Select(x => x.Bounds)];
        List<(Point From, Point To)> leaders = [];
        var anchors = map.OfType<RadarLabelAnchorMapElement>().ToArray();
        // Seeds are computed before any placement, from the original bounds of coincident value
        // labels.
        var seeds = PlaceCoincidentValues(labels, vector, center, anchors);
        foreach (var label in labels.Where(x => !x.IsManual && categories.Contains(x.ChartLabel)))
        {
            PlaceLabel(label, isCategory: true);
        }
        occupied.AddRange(frozenMarkers);
        foreach (var label in labels.Where(x => !x.IsManual && points.Contains(x.ChartLabel) && !categories.Contains(x.ChartLabel)))
        {
            PlaceLabel(label, isCategory: false);
        }
        // PlaceLabel reassigns the captured map on every change, so this returns the map with all
        // replacements applied.
        return map;

        void PlaceLabel(LabelMapElement label, bool isCategory)
        {
            // Anchor preference: the explicit render override, then the anchoring parent's centre,
            // then the label's own centre.
            var anchor = label.LabelAnchoring?.OverrideRenderAnchor ?? label.LabelAnchoring?.Parent.Center ?? label.Bounds.Center;
            var radial = LabelDirection(label, center, anchors);
            // A seeded label starts from its seed; if the seed is already free it is returned as
            // is and still counts as a move.
            var bounds = FindBounds(seeds.GetValueOrDefault(label, label.Bounds), anchor, radial, center, radius, space.Bounds, isCategory, vector.CategoryLabels.Length, occupied, leaders);
            if (bounds != label.Bounds)
            {
                var anchoring = LabelAnchoring.Create(anchor, bounds, false, anchor);
                var originalDistance = label.LabelAnchoring?.OriginalAnchorDistance ?? 0;
                // A leader is drawn only for a label with a visible line whose new bounds lie more
                // than 4 units farther from the anchor than its original anchor distance.
                var drawLeader = label.ChartLabel.LineThickness > 0 && ShouldDrawLeader(anchor, bounds, originalDistance);
                var placed = label.WithBounds(bounds).WithAnchoring(anchoring with { DrawLine = drawLeader }, null);
                map = map.Replace(label, placed);
                if (drawLeader) leaders.Add((anchor, bounds.Center));
            }
            // Added whether or not the label moved, so every later label treats it as an obstacle.
            occupied.Add(bounds);
        }
    }

    /// <summary>
    /// dx and dy are the gaps from the anchor to the rectangle on each axis, zero inside its span;
    /// anchor (0,0) with bounds x 10..30, y −5..5 gives distance 10, which exceeds an original
    /// distance of 0 plus tolerance 4.
    /// </summary>
    internal static bool ShouldDrawLeader(Point anchor, Rectangle bounds, double originalDistance)
    {
        var dx = Math.Max(0, Math.Max(bounds.Left - anchor.X, anchor.X - bounds.Right));
        var dy = Math.Max(0, Math.Max(bounds.Top - anchor.Y, anchor.Y - bounds.Bottom));
        return Math.Sqrt(dx * dx + dy * dy) > originalDistance + c_leaderDistanceTolerance;
    }

    private static Rectangle FindBounds(
        Rectangle preferred, Point anchor, Vector radial, Point center, double radius, Rectangle plotBounds,
        bool category, int categoryCount, List<Rectangle> occupied, List<(Point From, Point To)> leaders)
    {
        // A label that already clears every obstacle keeps its preferred bounds and no search
        // runs.
        if (!Collides(preferred, occupied)) return preferred;

        var tangential = radial.ClockwiseOrthogonal();
        // Ring spacing is half the label height kept in 3..8, and rings run out to the reach
        // (radius kept in 48..120); radius 100 and a 12-unit-high label probe rings 6, 12, … 102.
        var step = Math.Clamp(preferred.Height / 2, c_minimumStep, c_maximumStep);
        var reach = Math.Clamp(radius, c_minimumReach, c_maximumReach);
        var halfSector = radius * Math.Sin(Math.PI / Math.Max(c_minimumPolygonCategories, categoryCount));
        // Radius 100 with six categories gives a half-sector of 50, so category labels slide at
        // most 37.5 units sideways; value labels may slide as far as the reach.
        var maximumTangentOffset = category
            // Slide toward the owning category, not only across a feasibly wide
            // neighbouring sector near the pole. Bound it by radius rather than
            // the asymptotically unbounded polygon width.
            ? Math.Max(c_minimumCategoryTangentReach, halfSector * c_categorySectorShare)
            : reach;
        Rectangle? best = null;
        var bestScore = double.PositiveInfinity;
        // Offsets are measured along and perpendicular to the sector ray, so the
        // same deterministic grid is used for every label.
        for (var depthOffset = step; depthOffset <= reach + step; depthOffset += step)
        {
            // Each ring offers twelve probes: pure tangent, pure radial, and mixed ones at half
            // depth on the other axis; ring order and this listing order break score ties, since
            // only a strictly lower score replaces the best.
            ReadOnlySpan<(double T, double R)> offsets =
            [
                (depthOffset, 0), (-depthOffset, 0), (0, depthOffset), (0, -depthOffset),
                (depthOffset, depthOffset / 2), (-depthOffset, depthOffset / 2), (depthOffset, -depthOffset / 2), (-depthOffset, -depthOffset / 2),
                (depthOffset / 2, depthOffset), (-depthOffset / 2, depthOffset), (depthOffset / 2, -depthOffset), (-depthOffset / 2, -depthOffset),
            ];
            foreach (var (tangentOffset, radialOffset) in offsets)
            {
                if (Math.Abs(tangentOffset) > maximumTangentOffset) continue;
                // Category labels never probe inward.
                if (category && radialOffset < 0) continue;
                // An inward move of a value label may bring it at most to within one step of the
                // centre, measured from the anchor's distance, and the next check drops candidates
                // whose centre falls behind the centre relative to the spoke.
                if (!category && radialOffset < -(anchor - center).Length() + step) continue;
                var outward = tangential * tangentOffset + radial * radialOffset;
                var candidate = preferred.Offset(outward);
                if (!category && Vector.Dot(candidate.Center - center, radial) < 0) continue;
                if (Collides(candidate, occupied)) continue;
                // Score is squared displacement, plus a linear inward penalty, doubled squared
                // overflow beyond the plot bounds, 400 per obstacle the anchor-to-centre line
                // would cross and 200 per existing leader it would cross.
                var score = outward.LengthSquared();
                if (radialOffset < 0) score += Math.Abs(radialOffset) * c_inwardPenalty;
                var overflowX = Math.Max(0, plotBounds.Left - candidate.Left) + Math.Max(0, candidate.Right - plotBounds.Right);
                var overflowY = Math.Max(0, plotBounds.Top - candidate.Top) + Math.Max(0, candidate.Bottom - plotBounds.Bottom);
                score += (overflowX * overflowX + overflowY * overflowY) * c_outsidePlotPenalty;
                score += occupied.Count(x => CrossesRectangle(anchor, candidate.Center, x)) * c_obstacleCrossingPenalty;
                score += leaders.Count(x => CrossesSegment(anchor, candidate.Center, x.From, x.To)) * c_leaderCrossingPenalty;
                if (score >= bestScore) continue;
                bestScore = score;
                best = candidate;
            }
        }
        if (best != null) return best.Value;
        // Category labels with no free probe are pushed out by the full reach and then slid
        // further along the spoke until clear.
        if (category) return FindRadialSlot(preferred.Offset(radial * reach), radial, occupied);

        // The value fallback uses a column just outside the circle, on the left when the spoke
        // points left and otherwise on the right.
        var slotLeft = radial.X < -c_epsilon ? center.X - radius - c_gap - preferred.Width : center.X + radius + c_gap;
        // Candidate tops are the original top and the positions just above and just below each
        // obstacle, tried in order of vertical closeness to the original.
        List<double> slotTops = [preferred.Top];
        foreach (var obstacle in occupied)
        {
            slotTops.Add(obstacle.Top - preferred.Height - c_gap);
            slotTops.Add(obstacle.Bottom + c_gap);
        }
        foreach (var slotTop in slotTops.OrderBy(y => Math.Abs(y - preferred.Top)))
        {
            var slot = new Rectangle(slotLeft, slotTop, preferred.Width, preferred.Height);
            // Slots behind the centre relative to the spoke are rejected, as grid probes are.
            if (Vector.Dot(slot.Center - center, radial) >= 0 && !Collides(slot, occupied)) return slot;
        }
        return FindRadialSlot(preferred.Offset(radial * reach), radial, occupied);
    }

    /// <summary>
    /// For each blocking obstacle, the distance along the spoke needed to clear it on x and on y is
    /// computed and the smaller taken, since clearing one axis is enough; the largest over all
    /// blockers is applied plus the nudge. With spoke (1,0), bounds.Left 50 and an obstacle ending
    /// at 60, the push is 12.5. An axis whose spoke component is near zero counts as infinite.
    /// After occupied.Count + 1 rounds the last bounds are returned whether or not they still
    /// collide.
    /// </summary>
    private static Rectangle FindRadialSlot(Rectangle bounds, Vector radial, List<Rectangle> occupied)
    {
        for (var attempt = 0; attempt <= occupied.Count; ++attempt)
        {
            var blocking = occupied.Where(x => Collides(bounds, [x])).ToArray();
            if (blocking.Length == 0) return bounds;
            var push = 0.0;
            foreach (var obstacle in blocking)
            {
                var candidateX = Math.Abs(radial.X) < c_epsilon ? double.PositiveInfinity
                    : (radial.X > 0 ? obstacle.Right + c_gap - bounds.Left : obstacle.Left - c_gap - bounds.Right) / radial.X;
                var candidateY = Math.Abs(radial.Y) < c_epsilon ? double.PositiveInfinity
                    : (radial.Y > 0 ? obstacle.Bottom + c_gap - bounds.Top : obstacle.Top - c_gap - bounds.Bottom) / radial.Y;
                push = Math.Max(push, Math.Min(candidateX, candidateY));
            }
            bounds = bounds.Offset(radial * (push + c_contactNudge));
        }
        return bounds;
    }

    /// <summary>
    /// A matching anchor element by node path supplies the spoke direction directly; otherwise the
    /// unit vector from centre to anchor is used, falling back to the label centre and then to Up
    /// when those lie on the centre.
    /// </summary>
    private static Vector LabelDirection(LabelMapElement label, Point center, RadarLabelAnchorMapElement[] anchors)
    {
        var carried = anchors.FirstOrDefault(x => x.LabelNodePath == label.NodePath);
        if (carried != null) return carried.SpokeDirection;
        var anchor = label.LabelAnchoring?.OverrideRenderAnchor ?? label.LabelAnchoring?.Parent.Center ?? label.Bounds.Center;
        var direction = anchor - center;
        if (direction.LengthSquared() < c_epsilon) direction = label.Bounds.Center - center;
        return direction.LengthSquared() < c_epsilon ? Vector.Up : direction.Normalized();
    }

    /// <summary>
    /// Within each category index, value labels whose anchors lie within 0.5 units of the first
    /// remaining label's anchor and whose bounds overlap its bounds form a group; groups of one get
    /// no seed.
    /// </summary>
    private static Dictionary<LabelMapElement, Rectangle> PlaceCoincidentValues(
        LabelMapElement[] labels, RadarPlotVector vector, Point center, RadarLabelAnchorMapElement[] anchors)
    {
        Dictionary<LabelMapElement, Rectangle> result = [];
        foreach (var categoryGroup in vector.Series.SelectMany(x => x.Points).Where(x => x.Label != null).GroupBy(x => x.CategoryIndex))
        {
            var categoryLabels = categoryGroup.Select(x => x.Label).ToHashSet();
            var remaining = labels.Where(x => !x.IsManual && categoryLabels.Contains(x.ChartLabel)).ToList();
            while (remaining.Count > 0)
            {
                var first = remaining[0];
                var anchor = first.LabelAnchoring?.OverrideRenderAnchor ?? first.LabelAnchoring?.Parent.Center ?? first.Bounds.Center;
                var coincident = remaining.Where(x =>
                    (((x.LabelAnchoring?.OverrideRenderAnchor ?? x.LabelAnchoring?.Parent.Center ?? x.Bounds.Center) - anchor).LengthSquared()
                        <= c_coincidentAnchorDistanceSquared)
                    && x.Bounds.CollidesWith(first.Bounds))
                    .ToArray();
                if (coincident.Length == 0)
                    coincident = new[] { first };
                foreach (var label in coincident) remaining.Remove(label);
                if (coincident.Length < 2) continue;
                var direction = LabelDirection(first, center, anchors);
                var tangential = direction.ClockwiseOrthogonal();
                if (coincident.Length == 2)
                {
                    var a = coincident[0].Bounds; var b = coincident[1].Bounds;
                    // The smallest translation satisfying both border clearances.
                    var xDistance = Math.Abs(tangential.X) < c_epsilon
                        ? double.PositiveInfinity
                        : ((a.Width + b.Width) / 2 + c_gap) / Math.Abs(tangential.X);
                    var yDistance = Math.Abs(tangential.Y) < c_epsilon
                        ? double.PositiveInfinity
                        : ((a.Height + b.Height) / 2 + c_gap) / Math.Abs(tangential.Y);
                    // Halved because both labels move in opposite directions: tangent (1,0) with
                    // widths 40 and 30 needs 37.5, so each moves 18.75.
                    var separation = Math.Min(xDistance, yDistance) / 2;
                    for (var i = 0; i < 2; ++i)
                    {
                        var original = coincident[i].Bounds;
                        result[coincident[i]] = original.Offset(tangential * (i == 0 ? -separation : separation));
                    }
                }
                else
                {
                    // Stack the labels along the spoke direction.
                    var previousMargin = 0.0;
                    for (var i = 0; i < coincident.Length; ++i)
                    {
                        var bounds = coincident[i].Bounds;
                        if (i > 0)
                        {
                            var previous = coincident[i - 1].Bounds;
                            // Each step adds half of both labels' extents projected on the spoke
                            // plus the gap, and the first label stays put; an upward spoke with
                            // 10-high labels puts the second 12.5 and the third 25 units out.
                            previousMargin += (Math.Abs(direction.X) * (previous.Width + bounds.Width)
                                + Math.Abs(direction.Y) * (previous.Height + bounds.Height)) / 2 + c_gap;
                        }

                        result[coincident[i]] = bounds.Offset(direction * previousMargin);
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Obstacles are grown by the gap on every side and the comparisons are strict with an epsilon,
    /// so a left edge at 12.5 against an obstacle's right edge at 10 is not a collision.
    /// </summary>
    private static bool Collides(Rectangle bounds, List<Rectangle> occupied) =>
        occupied.Any(x =>
            bounds.Left < x.Right + c_gap - c_epsilon &&
            bounds.Right > x.Left - c_gap + c_epsilon &&
            bounds.Top < x.Bottom + c_gap - c_epsilon &&
            bounds.Bottom > x.Top - c_gap + c_epsilon);

    /// <summary>
    /// The line counts as crossing when its far end lies inside or when it properly crosses any of
    /// the four edges.
    /// </summary>
    private static bool CrossesRectangle(Point a, Point b, Rectangle rectangle)
    {
        // A path that starts inside the rectangle is not counted as crossing it.
        // This must precede the interior endpoint check.
        if (rectangle.Contains(a)) return false;
        return
            rectangle.Contains(b) ||
            CrossesSegment(a, b, new(rectangle.Left, rectangle.Top), new(rectangle.Right, rectangle.Top)) ||
            CrossesSegment(a, b, new(rectangle.Right, rectangle.Top), new(rectangle.Right, rectangle.Bottom)) ||
            CrossesSegment(a, b, new(rectangle.Right, rectangle.Bottom), new(rectangle.Left, rectangle.Bottom)) ||
            CrossesSegment(a, b, new(rectangle.Left, rectangle.Bottom), new(rectangle.Left, rectangle.Top));
    }

    private static bool CrossesSegment(Point a, Point b, Point c, Point d)
    {
        // Side's sign tells which side of p→q the point r lies on; segments cross only when each
        // strictly straddles the other, so touching, shared endpoints and collinear overlap do not
        // count.
        double Side(Point p, Point q, Point r) => (q.X - p.X) * (r.Y - p.Y) - (q.Y - p.Y) * (r.X - p.X);
        return Side(a, b, c) * Side(a, b, d) < -c_epsilon && Side(c, d, a) * Side(c, d, b) < -c_epsilon;
    }
}
