/*
 * Draws the horizontal category axis of a Mekko chart: an axis line across the table bounds, a
 * label centered in each category's span, tickmarks on the category boundaries, an axis title and
 * an optional origin line. Boundaries come from MekkoCategoryAxis.GetPosition(i) for i from 0 to
 * the category count, taken as offsets from the table's left edge, so n categories give n + 1
 * boundaries. The public Render supplies the table bounds and adds the sequence built by the
 * private Render to the accumulator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Rendering;

namespace Dratanor.Oak.Core.PlotRendering.Components
{
    public sealed class MekkoAxisHorizontalComponent
    {
        /// <summary>
        /// How far a tickmark reaches from the axis on each enabled side.
        /// </summary>
        private static readonly double s_tickmarkLength = 3;

        public static void Render(
            MekkoCategoryAxis mekkoCategoryAxis,
            PlotRenderingPackage plotData,
            PlotVectorHorizontalRenderingPackage vectorData)
        {
            var bounds = plotData.TableBounds;
            plotData.Accumulator.AddArtifactRange(Render(mekkoCategoryAxis, vectorData, bounds));
        }

        private static IEnumerable<IRenderArtifact> RenderLabels(
            MekkoCategoryAxis mekkoCategoryAxis,
            double x0,
            double y,
            CategoryAxisStyle style,
            PlotVectorHorizontalRenderingPackage vectorData)
        {
            // With 3 categories, boundaries 0 to 3 are zipped into 3 consecutive pairs and pair i
            // takes label i; the index is given before filtering, so a dropped span cannot shift
            // later labels onto the wrong category.
            var tickCount = vectorData.PlotVector.Categories.Length;
            var ticksPositions = Enumerable
                .Range(0, tickCount + 1)
                .Select(i => mekkoCategoryAxis.GetPosition(i));

            // A span is dropped if either boundary or its label has no value; kept ones are
            // anchored 4 units below the axis at the span's midpoint, with the span width passed
            // on.
            return ticksPositions
                .Zip(ticksPositions.Skip(1), (from, to) => (from, to))
                .Select((x, i) => (x.from, x.to, mekkoCategoryAxis.GetLabel(i)))
                .Where(x => x.from.HasValue && x.to.HasValue && x.Item3.HasValue)
                .Select(x => (
                    point: new Point(x0 + (x.from.Value + x.to.Value) / 2, y + 4),
                    width: x.to.Value - x.from.Value,
                    label: x.Item3.Value))
                .Pipe(AxisModule.ArrangeCategoryLabelsHorizontal)
                .Pipe(RenderLabels);
        }

        /// <summary>
        /// Only LabelMapElement entries are drawn; each may yield several artifacts.
        /// </summary>
        private static IEnumerable<IRenderArtifact> RenderLabels(PlotArrangeMap map) => map
            .OfType<LabelMapElement>()
            .SelectMany(LabelRenderingResource.RenderLabel);

        /// <summary>
        /// Horizontal line at yOrigo from x1 to x2, linked to the origin line's node path through
        /// its gizmo.
        /// </summary>
        private static IRenderArtifact RenderOrigoLine(GridlineVisual origoline, double yOrigo, double x1, double x2)
        {
            var gizmoSource = new GridlineGizmoSource(origoline.NodePath);

            return new LineArtifact(
                p0: new Point(x1, yOrigo),
                p1: new Point(x2, yOrigo),
                zOrder: origoline.ZOrder,
                dashStyle: origoline.LineDashStyle,
                thickness: origoline.LineThickness,
                color: origoline.LineColor,
                startCap: LineCap.Round,
                endCap: LineCap.Round,
                gizmo: gizmoSource);
        }

        private static IEnumerable<IRenderArtifact> Render(
            MekkoCategoryAxis mekkoCategoryAxis,
            PlotVectorHorizontalRenderingPackage vectorData,
            Rectangle tableBounds)
        {
            var plotAxis = vectorData.PlotVector.CategoryAxis.Value;
            var origoline = vectorData.PlotVector.Origoline;
            var plotGuides = vectorData.PlotGuides;

            var style = plotAxis.Style;
            // The thickness for the strip and title inset is at least 1, even when the drawn axis
            // line is thinner.
            var lineThickness = Math.Max(style.LineThickness, 1);

            var (x0, x1) = (tableBounds.Left, tableBounds.Right);

            var x = x0;
            var (y, yOrigo) = AxisModule.GetPlacementPosition(plotGuides, plotAxis.Placement);

            var lineP0 = new Point(x0, y);
            var lineP1 = new Point(x1, y);
            // Strip centered on y around the axis line, reaching half a thickness past each end.
            var areaBounds = new Rectangle(
                x0 - lineThickness / 2.0,
                y - lineThickness / 2.0,
                x1 - x0 + lineThickness,
                lineThickness);

            // Labels are read twice, once for the combined bounds and again in the output.
            var labels = RenderLabels(mekkoCategoryAxis, x, y, style, vectorData).Memoize();
            // Grows the strip by each label's draw bounds; the title and the axis gizmo both use
            // this area.
            var combinedLabelBounds = labels.Aggregate(
                areaBounds,
                (a, r) => a.Inflate(r.GetDrawBounds()));

            var tickmarks = RenderTickmarks(mekkoCategoryAxis, x, y, plotAxis.Style, vectorData);
            var axisTitle = AxisTitleModule.RenderAxisTitle(
                availableArea: combinedLabelBounds,
                inset: lineThickness,
                placement: Position.Bottom,
                title: plotAxis.AxisTitle);

            var artifacts = labels
                .Concat(axisTitle)
                .Concat(tickmarks);

            // Drawn only when the vector has an origin line and the placement yields a y for it;
            // it goes first in the sequence.
            if (origoline.HasValue && yOrigo.HasValue)
                artifacts = artifacts.Prepend(RenderOrigoLine(
                    origoline: origoline.Value,
                    yOrigo: yOrigo.Value,
                    x1: x0,
                    x2: x1));

            var ga = combinedLabelBounds;
            var gizmoSource = new CategoryAxisGizmoSource(
                plotAxis.Identifier,
                ga,
                ChartDirection.Vertical,
                Maybe<CategoryAxisGizmoSource.GapGizmoSource>.Empty,
                Maybe<CategoryAxisGizmoSource.ClusteredGapGizmoSource>.Empty,
                lineThickness);

            // The axis line is drawn with the style's own thickness and comes last in the
            // sequence.
            var areaArtifact = new LineArtifact(
                p0: lineP0,
                p1: lineP1,
                zOrder: plotAxis.Style.ZOrder,
                dashStyle: Line.Solid,
                thickness: plotAxis.Style.LineThickness,
                color: plotAxis.Style.Fill,
                startCap: LineCap.Round,
                endCap: LineCap.Round,
                gizmo: gizmoSource);

            return artifacts.Append(areaArtifact);
        }

        /// <summary>
        /// Inside extends the tick 3 units up (negative y) and Outside 3 units down; with both it
        /// crosses the axis, 6 units long, and only extended ends get round caps.
        /// </summary>
        private static IRenderArtifact RenderTickmark(double x, double y, CategoryAxisStyle style)
        {
            var p0 = new Point(x, y);
            var p1 = new Point(x, y);

            var startCap = LineCap.Flat;
            var endCap = LineCap.Flat;
            if (style.TickMarkPosition.HasFlag(TickmarkPosition.Inside))
            {
                p0 += new Vector(0, -s_tickmarkLength);
                startCap = LineCap.Round;
            }

            if (style.TickMarkPosition.HasFlag(TickmarkPosition.Outside))
            {
                p1 += new Vector(0, s_tickmarkLength);
                endCap = LineCap.Round;
            }

            return new LineArtifact(
                p0: p0,
                p1: p1,
                zOrder: style.ZOrder,
                dashStyle: Line.Solid,
                thickness: style.LineThickness,
                color: style.Fill,
                startCap: startCap,
                endCap: endCap,
                gizmo: null);
        }

        private static IEnumerable<IRenderArtifact> RenderTickmarks(
            MekkoCategoryAxis mekkoCategoryAxis,
            double x0,
            double y,
            CategoryAxisStyle style,
            PlotVectorHorizontalRenderingPackage vectorData)
        {
            // Otherwise one tickmark per boundary that has a position, including both outer edges.
            if (style.TickMarkPosition == TickmarkPosition.None)
                return Enumerable.Empty<IRenderArtifact>();

            var tickCount = vectorData.PlotVector.Categories.Length;
            return Enumerable
                .Range(0, tickCount + 1)
                .Select(i => mekkoCategoryAxis.GetPosition(i))
                .Where(x => x.HasValue)
                .Select(x => RenderTickmark(x0 + x.Value, y, style));
        }
    }
}
