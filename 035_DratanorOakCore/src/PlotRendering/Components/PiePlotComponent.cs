using System.Collections.Immutable;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Plotting.LabelPlacement;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.PlotRendering.Spaces;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering.Components;

/// <summary>
/// Lays a pie or donut out in its single space: one slice a series, whose sweep is the series' share of the sum of the
/// positive values, turned so that the slice the rotation names meets its anchor. A slice carries its label inside the
/// ring, its series label outside the rim; a donut carries the vector's donut label in its hole.
/// </summary>
public sealed class PiePlotComponent : IPlotVectorComponent
{
    /// <summary>
    /// How far an exploded slice moves out from the centre, as a share of the radius.
    /// </summary>
    private const double c_explodeFraction = 0.1;

    /// <summary>
    /// Gap between the rim and an outside label.
    /// </summary>
    private const double c_outsideLabelMargin = 4;

    /// <summary>
    /// How a slice is drawn: the donut hole as a share of the radius, and the fill and border of the slice.
    /// </summary>
    public sealed record PieStyle(double DonutSize, int ZOrder, Color Color, Color BorderColor, double BorderThickness);

    public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
    {
        if (vectorPackage.Space is not SingleSpacePlotSpace space)
            return vectorPackage;

        if (vectorPackage.PlotVector is not SingleSpaceVector vector)
            return vectorPackage;

        var arrangeMap = vectorPackage.ArrangeMap;
        var pieBounds = Rectangle.CenteredOn(space.Origo, new Size(space.Radius * 2, space.Radius * 2));
        var slices = vector.Series
            .Where(x => !x.Points.IsDefaultOrEmpty)
            .Select(x => (Series: x, Point: x.Points[0]))
            .ToImmutableArray();
        var total = slices.Sum(x => PositiveValue(x.Point.DataPoint));

        // Without a positive value there is nothing to share out: the pie is drawn as an empty outline.
        if (!(total > 0))
        {
            arrangeMap = arrangeMap.Add(new PieInvalidDataMapElement(pieBounds));
            return vectorPackage with { ArrangeMap = AuxiliaryShapeArrangeModule.ArrangeAuxiliaryShapes(arrangeMap, vectorPackage) };
        }

        var sweeps = slices.Select(x => 360d * PositiveValue(x.Point.DataPoint) / total).ToImmutableArray();
        var rotation = (plotPackage.Plot as PiePlot)?.RotationData ?? PieRotationData.Default;
        var angle = GetStartAngle(rotation, sweeps);

        for (var i = 0; i < slices.Length; i++)
        {
            var (series, point) = slices[i];
            var sweep = sweeps[i];

            if (sweep > 0)
            {
                var style = new PieStyle(point.Style.Size, point.Style.ZOrder, point.Style.Background, point.Style.BorderColor, point.Style.BorderThickness);
                var center = series.Explode
                    ? space.Origo + Vector.DirectionFromEuler(angle + sweep / 2) * (space.Radius * c_explodeFraction)
                    : space.Origo;
                var segment = PieSegmentMapElement.Create(point.NodePath, angle, sweep, Rectangle.CenteredOn(center, pieBounds.Size), series.Explode, style, space.Radius, space.Origo);

                arrangeMap = arrangeMap.Add(segment);

                if (point.Label is { } insideLabel)
                    arrangeMap = arrangeMap.Add(LabelMapElement.Create(insideLabel, GetInsideLabelBounds(segment, insideLabel)));

                if (series.Label is { } outsideLabel)
                    arrangeMap = arrangeMap.Add(LabelMapElement.Create(outsideLabel, GetOutsideLabelBounds(segment, outsideLabel)));
            }

            angle += sweep;
        }

        var donutSize = slices[0].Point.Style.Size;

        // The donut label sits in the hole, so a pie without one shows none.
        if (vector.DonutLabel is { } donutLabel && donutSize > 0)
            arrangeMap = arrangeMap.Add(LabelMapElement.Create(donutLabel, space.Origo));

        if (slices[0].Point.NodePath.GetClosest<IPlotSyntaxAnnotation>() is { } plotPath)
            arrangeMap = arrangeMap.Add(new PieFullGizmoMapElement(pieBounds, plotPath, donutSize, slices.Min(x => x.Point.Style.ZOrder) - 1));

        return vectorPackage with { ArrangeMap = AuxiliaryShapeArrangeModule.ArrangeAuxiliaryShapes(arrangeMap, vectorPackage) };
    }

    private static double PositiveValue(double? value) => value is > 0 && double.IsFinite(value.Value) ? value.Value : 0;

    /// <summary>
    /// Angles run clockwise from east. The start, centre or end of the slice the rotation names is turned onto its
    /// anchor: north, east, south or west; a series index out of range names the first slice.
    /// </summary>
    private static double GetStartAngle(PieRotationData rotation, ImmutableArray<double> sweeps)
    {
        var index = rotation.SeriesIndex >= 0 && rotation.SeriesIndex < sweeps.Length ? rotation.SeriesIndex : 0;
        var before = sweeps.Take(index).Sum();
        var within = rotation.Position switch
        {
            PieRotationPosition.Center => sweeps[index] / 2,
            PieRotationPosition.End => sweeps[index],
            _ => 0d
        };
        var anchor = rotation.Anchor switch
        {
            PieRotationAnchor.E => 0d,
            PieRotationAnchor.S => 90d,
            PieRotationAnchor.W => 180d,
            _ => -90d
        };

        return anchor - before - within;
    }

    /// <summary>
    /// Midway through the ring, on the slice's bisector, unless the label was placed by hand.
    /// </summary>
    private static Rectangle GetInsideLabelBounds(PieSegmentMapElement segment, ChartLabel label)
    {
        if (label.LabelPlacement is LabelPlacementManualInnerRadial or LabelPlacementManualOuterRadial)
            return ManualPlacementModule.GetPieLabelBounds(segment, label.Size, (ILabelPlacementManual)label.LabelPlacement);

        var distance = segment.Radius * (segment.DonutSize + (1 - segment.DonutSize) / 2);
        return Rectangle.CenteredOn(segment.Center + Vector.DirectionFromEuler(segment.CenterAngle) * distance, label.Size);
    }

    /// <summary>
    /// Just outside the rim on the slice's bisector, with the label's near side towards the pie, unless the label was
    /// placed by hand.
    /// </summary>
    private static Rectangle GetOutsideLabelBounds(PieSegmentMapElement segment, ChartLabel label)
    {
        if (label.LabelPlacement is LabelPlacementManualInnerRadial or LabelPlacementManualOuterRadial)
            return ManualPlacementModule.GetPieLabelBounds(segment, label.Size, (ILabelPlacementManual)label.LabelPlacement);

        var direction = Vector.DirectionFromEuler(segment.CenterAngle);
        var rim = segment.Center + direction * (segment.Radius + c_outsideLabelMargin);
        var size = label.Size;
        return Rectangle.CenteredOn(rim + new Vector(direction.X * size.Width / 2, direction.Y * size.Height / 2), size);
    }
}
