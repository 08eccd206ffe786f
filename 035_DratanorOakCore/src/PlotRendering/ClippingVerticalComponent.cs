/*
 * Draws clipping indicators for a vertical plot vector. These are vertical lines at the plot
 * guides' Minimum and/or Maximum x positions, plus small dot markers where those positions meet a
 * visible value axis. Render works from a vector rendering package: the ClippingTracker says which
 * sides to draw, lines span only the rows of enabled category streaks, and artifacts go into the
 * plot package's shared accumulator. RenderClipping does the same over one bounds rectangle, using
 * a ClippingLocation flag set, and returns a fresh accumulator. In both, lines are skipped when
 * the style thickness is close to zero, and markers need ShowMarker plus an axis whose line
 * thickness is not close to zero.
 */
using System;
using System.Collections.Generic;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification.Modifiers;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering
{
    /// <summary>
    /// Stateless renderer used through the shared Instance. The private constructor means no other
    /// instance can be created.
    /// </summary>
    public sealed class ClippingVerticalComponent : IPlotComponentVertical
    {
        public static readonly ClippingVerticalComponent Instance = new ClippingVerticalComponent();
        private const double c_margin = 0d;

        private ClippingVerticalComponent() { }

        /// <summary>
        /// Builds a line from (x, y1) to (x, y2), so it is vertical because both ends share x. Z
        /// order, line kind, thickness and colour come from the style, and the last two arguments
        /// are left at their defaults.
        /// </summary>
        private static void DrawLine(double x, double y1, double y2, ClippingAxisStyle style, RenderArtifactAccumulator accumulator)
        {
            var start = new Point(x, y1);
            var end = new Point(x, y2);
            var line = new LineArtifact(start, end, style.ZOrder, style.Line, style.LineThickness, style.LineColor, default, default);

            accumulator.AddArtifact(line);
        }

        /// <summary>
        /// Draws a 5 by 5 filled circle centred on the clipping side at height y. The rectangle
        /// starts 2.5 left of and above the point, so with Minimum = 100 and y = 40 it is (97.5,
        /// 37.5, 5, 5). The pen is transparent and zero width, so only the fill in the line colour
        /// shows.
        /// </summary>
        private static void RenderAxisClippingMarker(double y, RenderArtifactAccumulator accumulator,
                                         PlotGuides plotGuides, IValueAxisVisual valueAxisVisual,
                                         ClippingAxisStyle clippingAxisStyle, bool isClippedMinimum, bool isClippedMaximum)
        {
            if (isClippedMinimum)
            {
                var pin = new EllipseArtifact(
                    new Rectangle(plotGuides.Minimum - 2.5, y - 2.5, 5d, 5d),
                    clippingAxisStyle.ZOrder,
                    new SolidColorBrush(clippingAxisStyle.LineColor),
                    Pen.Create(Colors.Transparent, 0));
                accumulator.AddArtifact(pin);
            }

            if (isClippedMaximum)
            {
                var pin = new EllipseArtifact(
                    new Rectangle(plotGuides.Maximum - 2.5, y - 2.5, 5d, 5d),
                    clippingAxisStyle.ZOrder,
                    new SolidColorBrush(clippingAxisStyle.LineColor),
                    Pen.Create(Colors.Transparent, 0));
                accumulator.AddArtifact(pin);
            }
        }

        /// <summary>
        /// Walks the categories streak by streak, advancing i by each streak's Count, so
        /// GetCategoryStreak must return a Count of at least one or the loop never ends. For an
        /// enabled streak starting at row Index 3 with Count 2, one line runs from the top of row 3
        /// to the bottom of row 4, offset by the table top. Disabled streaks are stepped over
        /// without drawing, which leaves gaps in the line.
        /// </summary>
        private static void RenderClippingLine(PlotVectorVertical vector, ref Rectangle tableBounds,
                                               IMatrixInfoProvider info,
                                               RenderArtifactAccumulator accumulator, ref PlotGuides plotGuides,
                                               ClippingAxisStyle clippingAxisStyle, bool renderMinimum, bool renderMaximum)
        {
            for (int i = 0; i < vector.Categories.Length;)
            {
                CategoryStreak category = PlotComponentResources.GetCategoryStreak(vector.Categories, i);
                if (category.IsEnabled)
                {
                    int index = vector.Categories[i].Index;
                    double yBegin = tableBounds.Top + info.GetRowTop(index);
                    double yEnd = tableBounds.Top + info.GetRowBottom(index + category.Count - 1);

                    if (renderMinimum)
                    {
                        DrawLine(plotGuides.Minimum, yBegin, yEnd, clippingAxisStyle, accumulator);
                    }

                    if (renderMaximum)
                    {
                        DrawLine(plotGuides.Maximum, yBegin, yEnd, clippingAxisStyle, accumulator);
                    }
                }

                i += category.Count;
            }
        }

        /// <summary>
        /// Clipping reserves no layout space, so it contributes an empty map and the merged
        /// arrangement is unchanged.
        /// </summary>
        public IPlotArrangeMap Arrange(PlotVectorArrangePackage package, PlotVectorVertical plotVector)
        {
            return PlotArrangeMap.Empty;
        }

        /// <summary>
        /// Unlike Render, the lines here cover the full height of bounds instead of per-category
        /// row ranges. The result is a new accumulator holding only these artifacts.
        /// </summary>
        public IEnumerable<IRenderArtifact> RenderClipping(Rectangle bounds, PlotGuides plotGuides, ClippingLocation clipping,
                                               ClippingAxisStyle clippingAxisStyle,
                                               Maybe<IValueAxisVisual> bottomAxis = default,
                                               Maybe<IValueAxisVisual> topAxis = default)
        {
            var accumulator = new RenderArtifactAccumulator();

            var renderMinimum = clipping.HasFlag(ClippingLocation.Minimum);
            var renderMaximum = clipping.HasFlag(ClippingLocation.Maximum);

            if (!clippingAxisStyle.LineThickness.IsCloseTo(0))
            {
                double yBegin = bounds.Top;
                double yEnd = bounds.Bottom;

                if (renderMinimum)
                {
                    DrawLine(plotGuides.Minimum, yBegin, yEnd, clippingAxisStyle, accumulator);
                }

                if (renderMaximum)
                {
                    DrawLine(plotGuides.Maximum, yBegin, yEnd, clippingAxisStyle, accumulator);
                }
            }

            // The bottom marker sits on bounds.Bottom and appears only when a bottom axis is
            // given, its line is visible and the style asks for markers.
            if (bottomAxis.HasValue && !bottomAxis.Value.Style.LineThickness.IsCloseTo(0) && clippingAxisStyle.ShowMarker)
            {
                var offset = 0;
                RenderAxisClippingMarker(bounds.Bottom + offset, accumulator, plotGuides, bottomAxis.Value,
                    clippingAxisStyle, renderMinimum, renderMaximum);
            }

            // Same rule for the top axis, with the marker placed on bounds.Top.
            if (topAxis.HasValue && !topAxis.Value.Style.LineThickness.IsCloseTo(0) && clippingAxisStyle.ShowMarker)
            {
                var offset = 0;
                RenderAxisClippingMarker(bounds.Top - offset, accumulator, plotGuides, topAxis.Value,
                    clippingAxisStyle, renderMinimum, renderMaximum);
            }

            return accumulator;
        }

        /// <summary>
        /// Adds artifacts to plotData's accumulator instead of returning them. Both packages are
        /// required.
        /// </summary>
        public void Render(PlotRenderingPackage plotData, PlotVectorVerticalRenderingPackage vectorData)
        {
            if (plotData == null)
            {
                throw new ArgumentNullException(nameof(plotData));
            }

            if (vectorData == null)
            {
                throw new ArgumentNullException(nameof(vectorData));
            }

            PlotVectorVertical vector = vectorData.PlotVector;
            Rectangle tableBounds = plotData.TableBounds;
            IMatrixInfoProvider info = plotData.Info;
            RenderArtifactAccumulator accumulator = plotData.Accumulator;

            PlotGuides plotGuides = vectorData.PlotGuides;

            ClippingTracker tracker = vectorData.ClippingTracker;

            ClippingAxisStyle clippingAxisStyle = vector.ClippingAxisStyle;

            // The sides come from the tracker in the rendering package. VerticalPlotComponent
            // calls this after the series component has rendered with the same package.
            var renderMinimum = tracker.IsClippedAt(ClippingLocation.Minimum);
            var renderMaximum = tracker.IsClippedAt(ClippingLocation.Maximum);

            // A thickness close to zero suppresses the lines only; the markers below are still
            // checked on their own.
            if (!clippingAxisStyle.LineThickness.IsCloseTo(0))
            {
                RenderClippingLine(vector, ref tableBounds, info, accumulator, ref plotGuides, clippingAxisStyle,
                    renderMinimum, renderMaximum);
            }

            // The bottom-axis marker is centred on the table's bottom edge, and only if that axis
            // line is visible and markers are enabled.
            if (vector.BottomValueAxis.HasValue)
            {
                if (!vector.BottomValueAxis.Value.Style.LineThickness.IsCloseTo(0))
                {
                    var axis = vector.BottomValueAxis.Value;
                    if (clippingAxisStyle.ShowMarker)
                    {
                        var offset = 0;
                        RenderAxisClippingMarker(tableBounds.Bottom - offset, accumulator, plotGuides, axis, clippingAxisStyle,
                            renderMinimum, renderMaximum);
                    }
                }
            }

            // The top-axis marker follows the same rule, centred on the table's top edge.
            if (vector.TopValueAxis.HasValue)
            {
                if (!vector.TopValueAxis.Value.Style.LineThickness.IsCloseTo(0))
                {
                    var axis = vector.TopValueAxis.Value;
                    if (clippingAxisStyle.ShowMarker)
                    {
                        var offset = 0;
                        RenderAxisClippingMarker(tableBounds.Top + offset, accumulator, plotGuides, axis, clippingAxisStyle,
                            renderMinimum, renderMaximum);
                    }
                }
            }
        }
    }
}
