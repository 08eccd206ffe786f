/*
 * Places chart labels and finds the points where connector lines meet them. A label rectangle is
 * found in one of two ways: against parent bounds through horizontal and vertical anchors with
 * shrinking margins, or beside a point through a LabelPosition. The result is wrapped in a
 * LabelMapElement. The point-based path can also attach a LabelAnchoring that pairs a global point
 * with a local point on the label edge. The anchor helpers turn directions into points on a box
 * edge via GeometryModule.CalculateDirectionFactor, and ChamferEdgePoint moves points near a
 * corner onto a cut corner. GetOverflowStrategy decides whether an out-of-bounds label is kept or
 * dropped.
 */
using System;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Plotting.LabelPlacement;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

public static class LabelMapElementModule
{
    public const double CornerChamfer = 3;

    private static readonly Thickness s_defaultMargin = new(5.0);

    /// <summary>
    /// Returns Rectangle.Empty when the label does not fit and the strategy is not Overflow; the
    /// CreateLabelPoint overloads turn that into null.
    /// </summary>
    public static Rectangle CalculateBounds(Size labelSize, Rectangle parentBounds, HorizontalAnchorPoint hAnchor, VerticalAnchorPoint vAnchor, Thickness margin, OverflowStrategy overflowStrategy)
    {
        double x = hAnchor switch
        {
            HorizontalAnchorPoint.Left   => parentBounds.Left + CalculateMargin(margin.Left, labelSize.Width, parentBounds.Width),
            HorizontalAnchorPoint.Center => parentBounds.Left + (parentBounds.Width - labelSize.Width) / 2,
            HorizontalAnchorPoint.Right  => parentBounds.Right - CalculateMargin(margin.Right, labelSize.Width, parentBounds.Width) - labelSize.Width,
            _ => throw new InvalidOperationException("HorizontalAnchorPoint must be set")
        };
        double y = vAnchor switch
        {
            VerticalAnchorPoint.Top    => parentBounds.Top + CalculateMargin(margin.Top, labelSize.Height, parentBounds.Height),
            VerticalAnchorPoint.Middle => parentBounds.Top + (parentBounds.Height - labelSize.Height) / 2,
            VerticalAnchorPoint.Bottom => parentBounds.Bottom - CalculateMargin(margin.Bottom, labelSize.Height, parentBounds.Height) - labelSize.Height,
            _ => throw new InvalidOperationException("VerticalAnchorPoint must be set")
        };

        var bounds = new Rectangle(x, y, labelSize.Width, labelSize.Height);
        // Allows a tolerance of 1 in width but none in height before the label counts as not
        // fitting.
        bool labelContainedInParentBoundsOrAlmost = parentBounds.Inflate(new Size(1, 0)).Contains(bounds);

        if (overflowStrategy == OverflowStrategy.Overflow || labelContainedInParentBoundsOrAlmost)
            return bounds;

        return Rectangle.Empty;
    }

    /// <summary>
    /// Returns the point where a ray from the box centre along direction leaves the box. For a
    /// 20×10 box and direction (1,0), factor = min(10, ∞) = 10, giving the middle of the right
    /// side. A zero direction gives the centre.
    /// </summary>
    public static Point CalculateGlobalAnchorPoint(this Rectangle globalAnchorBox, Vector direction) 
    {

        if (direction == Vector.Zero)
            return globalAnchorBox.Center;

        direction = direction.Normalized();
        var factor = GeometryModule.CalculateDirectionFactor(new Vector(globalAnchorBox.Width, globalAnchorBox.Height) / 2, direction);
        return globalAnchorBox.Center + (factor * direction);
    }

    public static Vector CalculateLocalAnchor(Point globalAnchor, Rectangle labelBounds)
    {
        // The result is relative to the label's top-left corner, on the side of the label that
        // faces globalAnchor.
        var thisToOther = Vector.VectorBetween(globalAnchor, labelBounds.Center);
        var size = labelBounds.Size;

        if (thisToOther == Vector.Zero)
            return Vector.Zero;

        var thisSizeHalved = new Vector(size.Width, size.Height) / 2;
        // Scaling by the half-size before normalising lets the label's aspect ratio bend the
        // direction toward its longer sides.
        var directionUnit = (thisToOther * thisSizeHalved).Normalized();

        // Capping by the real distance keeps the anchor from passing globalAnchor when the anchor
        // sits inside the label. Example: a 40×20 label centred 100 right of the anchor gives
        // direction (1,0) and factor min(20,100) = 20. The local point is then (20,10) − (20,0) =
        // (0,10), the middle of the left side.
        var factor = Math.Min(GeometryModule.CalculateDirectionFactor(thisSizeHalved, directionUnit), thisToOther.Length());

        var localAnchor = -directionUnit * factor + thisSizeHalved;
        return ChamferEdgePoint(size, localAnchor, CornerChamfer);
    }

    /// <summary>
    /// Like CalculateLocalAnchor with no distance cap: it returns the edge point on the side
    /// opposite to direction, relative to the top-left corner.
    /// </summary>
    public static Vector CalculateLocalEdgeAnchor(Size labelSize, Vector direction)
    {
        if (direction == Vector.Zero)
            return Vector.Zero;

        var thisSize = new Vector(labelSize.Width, labelSize.Height);
        var thisSizeHalved = thisSize / 2;
        var directionUnit = (direction * thisSize).Normalized();

        var factor = GeometryModule.CalculateDirectionFactor(thisSizeHalved, directionUnit);
        Vector localAnchor = -directionUnit * factor + thisSizeHalved;
        return ChamferEdgePoint(labelSize, localAnchor, CornerChamfer);
    }

    /// <summary>
    /// The margin shrinks when space is tight so the label stays centred. With margin 5 in 100
    /// units of space, a label of 90 keeps 5, 96 gets 2, and 110 gets 0.
    /// </summary>
    public static double CalculateMargin(double margin, double labelSize, double availableSpace)
    {
        return MathUtility.Clamp((availableSpace - labelSize) / 2, 0, margin);
    }

    public static Vector CalculateNudgeAnchorVector(Point globalAnchor, Point labelCenter, Size labelSize)
    {
        // Measures the offset in label widths and heights. A mostly vertical offset picks the top
        // or bottom middle, a mostly horizontal one the left or right middle.
        var otherToThis = (labelCenter - globalAnchor) / (Vector)labelSize;
        return Math.Abs(otherToThis.X) < Math.Abs(otherToThis.Y) 
            ? GlobalVectorToHorizontalAnchorPoint(otherToThis, labelSize)
            : GlobalVectorToVerticalAnchorPoint(otherToThis, labelSize);
    }

    public static Point CalculateRenderAnchorPoint(Point otherAnchor, Rectangle bounds)
    {
        var thisToOther = bounds.Center - otherAnchor;
        // Coincident centre and anchor return Point.Zero, not a point on the label.
        if (thisToOther == Vector.Zero)
            return Point.Zero;

        var lengthOrigin = thisToOther.Length();
        var thisSizes = bounds.Center - bounds.Point;
        var directionUnitOrigin = thisToOther.Normalized();

        var directionUnitEdge = (thisToOther * thisSizes).Normalized();
        // Blends the two directions by t = min(edge distance / centre distance, 1). A far anchor
        // gives t near 0 and the edge-scaled direction; an anchor at or inside the edge gives t =
        // 1 and the plain direction.
        var directionUnit = Vector.Lerp(Math.Min(GeometryModule.CalculateDirectionFactor(thisSizes, directionUnitOrigin) / lengthOrigin, 1), directionUnitEdge, directionUnitOrigin);
        var factor = Math.Min(GeometryModule.CalculateDirectionFactor(thisSizes, directionUnit), lengthOrigin);
        var localAnchor = -directionUnit * factor + thisSizes;
        // Unlike the local variants, this returns an absolute point with no chamfer.
        return bounds.Point + localAnchor;
    }

    public static LabelMapElement? CreateLabelPointParentMeasured(this ChartLabel label, Rectangle parentBounds, HorizontalAnchorPoint hAnchor, VerticalAnchorPoint vAnchor, Thickness margin)
    {
        // Measures within the parent size, whereas the overload taking a Rectangle and margin
        // measures against Size.Infinite.
        var measured = label.Element.Measure(new Size(parentBounds.Width, parentBounds.Height));
        var bounds = CalculateBounds(measured.DesiredSize, parentBounds, hAnchor, vAnchor, margin, GetOverflowStrategy(label.LabelPlacement));
        if (!bounds.IsEmpty)
            return LabelMapElement.Create(label, bounds);

        return null;
    }

    public static LabelMapElement? CreateLabelPoint(this ChartLabel label, Point point, LabelPosition position) => CreateLabelPoint(label, point, position, s_defaultMargin);

    /// <summary>
    /// Example: Above, point (50,50), label 20×10, top margin 5 gives bounds at (40,35). Global is
    /// then (50,45) and local (10,10), and bounds corner + local = global, so the two anchors
    /// coincide until the label is nudged or extraAffinityLineSpace is set.
    /// </summary>
    public static LabelMapElement? CreateLabelPoint(this ChartLabel label, Point point, LabelPosition position, Thickness margin, double availableWidth = double.PositiveInfinity, double availableHeight = double.PositiveInfinity, bool nudgeable = true, double extraAffinityLineSpace = 0)
    {
        var measured = label.Element.Measure(new Size(availableWidth, availableHeight));
        var bounds = CalculateBounds(measured.DesiredSize, point, position, margin);
        if (bounds.IsEmpty)
            return null;

        var labelMapElement = LabelMapElement.Create(label, bounds);

        if (!nudgeable)
            return labelMapElement;

        // The global anchor is the point pushed out by the margin; extraAffinityLineSpace applies
        // only to Above and Below.
        var global = position switch
        {
            LabelPosition.Below => point + new Vector(0, margin.Bottom + extraAffinityLineSpace),
            LabelPosition.Above => point + new Vector(0, -margin.Top - extraAffinityLineSpace),
            LabelPosition.Left => point + new Vector(-margin.Left, 0),
            LabelPosition.Right => point + new Vector(margin.Right, 0),
            LabelPosition.Center => point,
            _ => throw new InvalidOperationException("LabelPosition must be set")
        };
        // The local anchor is the middle of the label side that faces the point, relative to the
        // label's top-left.
        var local = position switch
        {
            LabelPosition.Below => new Vector(bounds.Width / 2, 0),
            LabelPosition.Above => new Vector(bounds.Width / 2, bounds.Height),
            LabelPosition.Center => new Vector(bounds.Width / 2, bounds.Height / 2),
            LabelPosition.Left => new Vector(bounds.Width, bounds.Height / 2),
            LabelPosition.Right => new Vector(0, bounds.Height / 2),
            _ => throw new InvalidOperationException("LabelPosition must be set")
        };

        var anchor = new LabelAnchoring(CirclePrimitive.Create(global, 0.0), 0.0, local, false, false, global);
        return labelMapElement.WithAnchoring(anchor);
    }

    public static LabelMapElement? CreateLabelPoint(this ChartLabel label, Rectangle parentBounds, HorizontalAnchorPoint hAnchor, VerticalAnchorPoint vAnchor) => CreateLabelPoint(label, parentBounds, hAnchor, vAnchor, s_defaultMargin);

    public static LabelMapElement? CreateLabelPoint(this ChartLabel label, Rectangle parentBounds, HorizontalAnchorPoint hAnchor, VerticalAnchorPoint vAnchor, Thickness margin)
    {
        var measured = label.Element.Measure(Size.Infinite);
        var bounds = CalculateBounds(measured.DesiredSize, parentBounds, hAnchor, vAnchor, margin, GetOverflowStrategy(label.LabelPlacement));
        if (!bounds.IsEmpty)
            return LabelMapElement.Create(label, bounds);

        return null;
    }

    /// <summary>
    /// A series label beside its point, centred across: the anchor names the side of the label that sits on the
    /// point, so a label at the first category keeps its left side on the point and stays inside the plot.
    /// </summary>
    public static LabelMapElement CreateHorizontalNonManualSeriesLabel(Point point, ChartLabel label, HorizontalAnchorPoint anchor)
    {
        var size = label.Size;
        // Center and any other value centre the label on point.X.
        var x = anchor switch
        {
            HorizontalAnchorPoint.Left => point.X,
            HorizontalAnchorPoint.Right => point.X - size.Width,
            _ => point.X - size.Width / 2
        };

        return LabelMapElement.Create(label, new Rectangle(x, point.Y - size.Height / 2, size.Width, size.Height));
    }

    /// <summary>
    /// The vertical counterpart: the anchor names the side, top or bottom, of the label that sits on the point.
    /// </summary>
    public static LabelMapElement CreateVerticalNonManualSeriesLabel(Point point, ChartLabel label, VerticalAnchorPoint anchor)
    {
        var size = label.Size;
        var y = anchor switch
        {
            VerticalAnchorPoint.Top => point.Y,
            VerticalAnchorPoint.Bottom => point.Y - size.Height,
            _ => point.Y - size.Height / 2
        };

        return LabelMapElement.Create(label, new Rectangle(point.X - size.Width / 2, y, size.Width, size.Height));
    }

    /// <summary>
    /// Any alignment other than Left or Right maps to Center.
    /// </summary>
    public static HorizontalAnchorPoint GetAnchorPoint(this HorizontalAlignment alignment) => alignment switch
    {
        HorizontalAlignment.Left => HorizontalAnchorPoint.Left,
        HorizontalAlignment.Right => HorizontalAnchorPoint.Right,
        _ => HorizontalAnchorPoint.Center
    };

    public static VerticalAnchorPoint GetAnchorPoint(this VerticalAlignment alignment) => alignment switch
    {
        VerticalAlignment.Top => VerticalAnchorPoint.Top,
        VerticalAlignment.Bottom => VerticalAnchorPoint.Bottom,
        _ => VerticalAnchorPoint.Middle
    };

    /// <summary>
    /// Arms are tried in order. An AxisLabelPlacementOutside that is neither All nor Endpoints
    /// matches no later arm and falls to the default Overflow, as does a null placement.
    /// </summary>
    public static OverflowStrategy GetOverflowStrategy(ILabelPlacement labelPlacement) => labelPlacement switch
    {
        LabelPlacementInside inside => inside.OverflowStrategy,
        AxisLabelPlacementOutside target when target.Equals(AxisLabelPlacementOutside.All) || target.Equals(AxisLabelPlacementOutside.Endpoints) => OverflowStrategy.Hidden,
        AxisTitleLabelPlacementNear or AxisTitleLabelPlacementFar or AxisTitleLabelPlacementOutside or LabelPlacementManualRelative or LabelPlacementOutside or GanttMilestoneLabelPlacement => OverflowStrategy.Overflow,
        LabelPlacementNone => OverflowStrategy.Hidden,
        _ => OverflowStrategy.Overflow
    };

    private static Rectangle CalculateBounds(Size labelSize, Point point, LabelPosition position, Thickness margin)
    {
        double x, y;
        switch (position)
        {
            case LabelPosition.Above:
                x = point.X - (labelSize.Width / 2);
                y = point.Y - labelSize.Height - margin.Top;
                break;
            case LabelPosition.Below:
                x = point.X - (labelSize.Width / 2);
                y = point.Y + margin.Bottom;
                break;
            case LabelPosition.Left:
                x = point.X - labelSize.Width - margin.Left;
                y = point.Y - (labelSize.Height / 2);
                break;
            case LabelPosition.Right:
                x = point.X + margin.Right;
                y = point.Y - (labelSize.Height / 2);
                break;
            case LabelPosition.Center:
                x = point.X - (labelSize.Width / 2);
                y = point.Y - (labelSize.Height / 2);
                break;
            default:
                throw new InvalidOperationException("LabelPosition must be set");
        }

        return new Rectangle(x, y, labelSize.Width, labelSize.Height);
    }

    private static Vector ChamferEdgePoint(Size labelDesiredSize, Vector localAnchor, double chamferSize)
    {
        // Limiting the cut to half the shorter side keeps the four corner regions from
        // overlapping.
        var cornerChamfer = Math.Min(chamferSize, Math.Min(labelDesiredSize.Width / 2, labelDesiredSize.Height / 2));
        // Inside a corner square the point is projected onto the diagonal cut. With c = 3 at the
        // top-left, (0,0) gives t = 0.5 and (1.5,1.5), while (2,0) gives t ≈ 0.83 and (2.5,0.5).
        if (localAnchor.X < cornerChamfer && localAnchor.Y < cornerChamfer)
            return Vector.Lerp(0.5 + ((0.5 * (localAnchor.X - localAnchor.Y)) / cornerChamfer), new Vector(0, cornerChamfer), new Vector(cornerChamfer, 0));
        if (localAnchor.X > labelDesiredSize.Width - cornerChamfer && localAnchor.Y < cornerChamfer)
            return Vector.Lerp(0.5 + ((0.5 * (localAnchor.X - labelDesiredSize.Width + localAnchor.Y)) / cornerChamfer), new Vector(labelDesiredSize.Width - cornerChamfer, 0), new Vector(labelDesiredSize.Width, cornerChamfer));
        if (localAnchor.X > labelDesiredSize.Width - cornerChamfer && localAnchor.Y > labelDesiredSize.Height - cornerChamfer)
            return Vector.Lerp(0.5 + ((0.5 * (labelDesiredSize.Width - localAnchor.X + localAnchor.Y - labelDesiredSize.Height)) / cornerChamfer), new Vector(labelDesiredSize.Width, labelDesiredSize.Height - cornerChamfer), new Vector(labelDesiredSize.Width - cornerChamfer, labelDesiredSize.Height));
        if (localAnchor.X < cornerChamfer && localAnchor.Y > labelDesiredSize.Height - cornerChamfer)
            return Vector.Lerp(0.5 + ((0.5 * (-localAnchor.X + labelDesiredSize.Height - localAnchor.Y)) / cornerChamfer), new Vector(cornerChamfer, labelDesiredSize.Height), new Vector(0, labelDesiredSize.Height - cornerChamfer));

        return localAnchor;
    }

    private static Vector GlobalVectorToHorizontalAnchorPoint(Vector toGlobal, Size labelSize)
    {
        // Math.Sign of zero is 0, so a label level with the anchor takes the top middle (y = 0).
        double y = Math.Sign(toGlobal.Y) != -1 ? 0 : labelSize.Height;
        return new Vector(labelSize.Width / 2, y);
    }

    private static Vector GlobalVectorToVerticalAnchorPoint(Vector toGlobal, Size labelSize)
    {
        // A label exactly beside the anchor, or to its right, takes the left middle; one to its
        // left takes the right middle.
        double x = Math.Sign(toGlobal.X) != -1 ? 0 : labelSize.Width;
        return new Vector(x, labelSize.Height / 2);
    }
}
