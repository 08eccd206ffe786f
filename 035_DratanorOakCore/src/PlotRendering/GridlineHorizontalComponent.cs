/*
 * Draws horizontal gridlines at the value axis's major ticks. The public RenderGridlines returns
 * them as a standalone collection for one span. Render writes them into the plot's shared
 * accumulator, one run per enabled category streak. Ticks whose value is near zero are skipped,
 * since the origin line is drawn elsewhere. Nothing is drawn when gridlines are absent, have zero
 * thickness, or the axis yields no ticks.
 */
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Rendering;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.PlotRendering
{
    // Renders gridlines for certain plot types.  Gridlines draw over category fills.
    public class GridlineHorizontalComponent : IPlotComponentHorizontal
    {
        /// <summary>
        /// This is the single instance; the private constructor prevents any others.
        /// </summary>
        public static readonly GridlineHorizontalComponent Instance = new GridlineHorizontalComponent();

        private GridlineHorizontalComponent()
        {
        }

        private static void RenderGridlines(ImmutableArray<AxisResources.Tick> tickmarks, double x1, double x2, double yOrigin, 
            GridlineVisual visual, RenderArtifactAccumulator accumulator)
        {
            foreach (var tick in tickmarks)
            {
                // Skip lines at the origin.
                if (tick.Value.IsCloseTo(0))
                    continue;

                // Ticks are measured upward from the origin, so origin 300 and tick position 50
                // give y 250.
                var y = yOrigin - tick.Position;
                var start = new Point(x1, y);
                var end = new Point(x2, y);

                var nodeSource = new GridlineGizmoSource(visual.NodePath);

                var line = new LineArtifact(start, end,
                    visual.ZOrder, visual.LineDashStyle, visual.LineThickness, visual.LineColor,
                    LineCap.Flat, LineCap.Flat, nodeSource);

                accumulator.AddArtifact(line);
            }
        }

        // Obtains the gridline artifacts for the specified plot.
        public IEnumerable<IRenderArtifact> RenderGridlines(IValueAxis valueAxis, double x1, double x2, double yOrigin, GridlineVisual visual)
        {
            // Define the gridlines.
            if (visual.LineThickness.IsCloseTo(0))
                return Enumerable.Empty<IRenderArtifact>();

            var ticks = AxisResources.CalculateMajorTicks(valueAxis);
            var accumulator = new RenderArtifactAccumulator();

            RenderGridlines(ticks, x1, x2, yOrigin, visual, accumulator);
            return accumulator;
        }

        /// <summary>
        /// Render skips missing or zero-thickness gridlines with an exact comparison to 0, while
        /// the public overload uses a closeness check.
        /// </summary>
        public void Render(PlotRenderingPackage plotData, PlotVectorHorizontalRenderingPackage vectorData)
        {
            if (plotData == null)
                throw new ArgumentNullException(nameof(plotData));
            if (vectorData == null)
                throw new ArgumentNullException(nameof(vectorData));

            var valueAxis = vectorData.ArrangeData.ValueAxis;
            var tableBounds = plotData.TableBounds;
            var info = plotData.Info;
            var accumulator = plotData.Accumulator;
            var plotGuides = vectorData.PlotGuides;
            var plotVector = vectorData.PlotVector;

            if (!plotVector.Gridlines.HasValue ||
                plotVector.Gridlines.Value.LineThickness == 0)
            {
                return;
            }

            var gridline = plotVector.Gridlines.Value;

            var ticks = AxisResources.CalculateMajorTicks(valueAxis);
            if (ticks.Length == 0)
                return;

            // Declare variable for use in the loop.
            var xC = 0;
            // xC is a position in Categories and advances by each streak's Count, so every
            // category is visited once as part of one streak.
            while (xC < plotVector.Categories.Length)
            {
                var streak = plotVector.Categories.GetCategoryStreak(xC);

                if (streak.IsEnabled)
                {
                    // The span runs from the left of the first column to the right of column Index
                    // + Count - 1, assuming consecutive indices. A streak starting at index 2 with
                    // Count 3 covers columns 2 through 4.
                    var xC0 = plotVector.Categories[xC].Index;
                    var left = tableBounds.Left + info.GetColumnLeft(xC0);
                    var right = tableBounds.Left + info.GetColumnRight(xC0 + streak.Count - 1);

                    RenderGridlines(ticks, left, right, 
                        plotGuides.Origin, gridline, accumulator);
                }

                xC += streak.Count;
            }
        }
    }
}
