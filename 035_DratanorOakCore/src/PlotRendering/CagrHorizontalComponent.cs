/*
 * Places and draws a CAGR arrow on a horizontal plot vector, where categories run along X and
 * values along Y. Render finds the from and to categories and gets a push and a slope from
 * StackedCagrModule. GetCagrRenderingPositions turns those into two screen points. Arrange then
 * moves the points and the optional label upward until they clear what the label map already
 * holds, and records them in the map. The gizmo and arrow artifacts go into the shared
 * accumulator, and the updated map is returned so that later components avoid these boxes.
 */
using Dratanor.Elements.Artifacts;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Rendering;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.PlotRendering
{
    public sealed class CagrHorizontalComponent : IAuxiliaryComponentHorizontal<StackedCagrAuxiliary>
    {
        /// <summary>
        /// The constructor is private, so this is the only instance; the class has no fields and
        /// keeps no state between calls.
        /// </summary>
        public static readonly CagrHorizontalComponent Instance = new CagrHorizontalComponent();

        private CagrHorizontalComponent()
        {
        }

        /// <summary>
        /// Arranges the start and end point of the cagr arrow
        /// </summary>
        private (Point start, Point end, IPlotArrangeMap labelMap) Arrange(StackedCagrAuxiliary auxiliary, IPlotArrangeMap map, Point start, Point end)
        {
            // The label is centred on the midpoint, so start (100,50) and end (200,30) give a
            // middle of (150,40).
            var middle = start + ((end - start) / 2);

            // labelPoint stays empty when the auxiliary has no label; otherwise it is the measured
            // label box centred on the midpoint.
            var labelPoint = auxiliary.Label.PipeMaybe(chartLabel =>
            {
                var size = LabelRenderingResource.Measure(chartLabel);
                var rect = new Rectangle(middle.X - size.Width / 2, middle.Y - size.Height / 2, size.Width, size.Height);

                return new PositionableLabelPoint(chartLabel.Element, rect);
            });

            // An 8x8 box centred on each endpoint lets the arrow ends claim space in the map as
            // well as the label.
            var fromPoint = new AuxiliaryRoot(new Rectangle(start.X - 4, start.Y - 4, 8, 8), auxiliary);
            var toPoint = new AuxiliaryRoot(new Rectangle(end.X - 4, end.Y - 4, 8, 8), auxiliary);

            // Direction (0,-1) pushes the group upward on screen. Inflating by 2 horizontally and
            // 9 vertically keeps extra vertical clearance from neighbouring items.
            var offset = CollisionModule.OffsetToAvoidCollisions(map, new Vector(0, -1),
                    labelPoint.PipeNullable(x => x.BoundingBox.Inflate(new Size(2, 9))).GetValueOrDefault(),
                    fromPoint.BoundingBox.Inflate(new Size(2, 9)),
                    toPoint.BoundingBox.Inflate(new Size(2, 9))
                );

            // The label, both end boxes and both points all get the same offset, so the arrow and
            // its label move as one unit.
            labelPoint = labelPoint.PipeMaybe(x => x.Offset(offset));
            fromPoint = fromPoint.Offset(offset);
            toPoint = toPoint.Offset(offset);
            start = start + offset;
            end = end + offset;

            // Registration happens after the offset, so later components collide with the final
            // positions rather than the original ones.
            if (labelPoint.HasValue)
                map = map.Add(labelPoint.Value);
            map = map.Add(fromPoint).Add(toPoint);

            // When the endpoints nearly coincide, the arrow is widened by 30 on each side, which
            // gives a 60-wide horizontal arrow. This runs after the map was updated, so the map
            // holds the unwidened end boxes.
            if (start.IsCloseTo(end))
            {
                start = start + new Vector(-30, 0);
                end = end + new Vector(30, 0);
            }

            return (start, end, map);
        }

        /// <summary>
        /// For line and area plots, X comes from the category axis; for other plots it is the
        /// centre of the category's column. In `Left + GetPosition(..) ?? default` the addition
        /// binds first, so a null position makes X 0. Y starts at Origin - pushUp and the end rises
        /// by slope: Origin 300, pushUp 40 and slope 25 give a from Y of 260 and a to Y of 235.
        /// </summary>
        private static (Point fromPosition, Point toPosition) GetCagrRenderingPositions(
            double pushUp,
            double slope,
            PlotGuides plotGuides,
            Elements.IMatrixInfoProvider info,
            int fromCategoryIndex,
            int toCategoryIndex,
            Rectangle tableBounds,
            ICategoryAxis categoryAxis,
            Plotting.PlotKind plotKind)
        {
            double toPositionX, toPositionY, fromPositionX, fromPositionY;

            if (PlotRequiresFullWidth(plotKind))
                fromPositionX = tableBounds.Left + categoryAxis.GetPosition(fromCategoryIndex) ?? default;
            else
                fromPositionX = tableBounds.Left + ((info.GetColumnLeft(fromCategoryIndex) + info.GetColumnRight(fromCategoryIndex)) / 2);

            if (PlotRequiresFullWidth(plotKind))
                toPositionX = tableBounds.Left + categoryAxis.GetPosition(toCategoryIndex) ?? default;
            else
                toPositionX = tableBounds.Left + ((info.GetColumnLeft(toCategoryIndex) + info.GetColumnRight(toCategoryIndex)) / 2);

            fromPositionY = plotGuides.Origin - pushUp;
            toPositionY = (-slope) + plotGuides.Origin - pushUp;

            return (new Point(fromPositionX, fromPositionY), new Point(toPositionX, toPositionY));
        }

        /// <summary>
        /// Only area and line plots use category axis positions; every other kind uses column
        /// centres.
        /// </summary>
        private static bool PlotRequiresFullWidth(Plotting.PlotKind plotKind) =>
           plotKind == Plotting.PlotKind.AreaPlot || plotKind == Plotting.PlotKind.LinePlot;

        public (double column, double stack) CalculateSpacing(StackedCagrAuxiliary stackedCagrAuxiliary, PlotVectorHorizontal vector, IValueAxis axis)
        {
            return StackedCagrModule.CalculateCagrSpacing(stackedCagrAuxiliary, vector.Categories, axis);
        }

        public IPlotArrangeMap Render(StackedCagrAuxiliary auxiliary, PlotRenderingPackage plotData, PlotVectorHorizontalRenderingPackage vectorData,
            IPlotArrangeMap labelMap)
        { 
            var zorder = auxiliary.ZOrder;
            var tableBounds = plotData.TableBounds;
            var info = plotData.Info;
            var accumulator = plotData.Accumulator;
            var plotGuides = vectorData.PlotGuides;
            var plotVector = vectorData.PlotVector;
            var axis = vectorData.ArrangeData.ValueAxis;

            // An index missing from Categories falls back to the first category for the start and
            // the last for the end. First and Last throw on an empty Categories, so the vector
            // must have at least one category.
            var upLeftCategory =
                    plotVector.Categories.Where(x => x.Index == auxiliary.FromCategoryIndex).FirstOrDefault() 
                    ?? plotVector.Categories.First();

            var lowRightCategory =
                    plotVector.Categories.Where(x => x.Index == auxiliary.ToCategoryIndex).FirstOrDefault() 
                    ?? plotVector.Categories.Last();

            if (upLeftCategory == null || lowRightCategory == null)
                return labelMap;

            // The gizmo band spans the full table width and the cell's safe vertical range between
            // TopSafe and BottomSafe.
            var cagrGizmoTop = vectorData.CellGuides.TopSafe;
            var cagrGizmoBottomSafe = vectorData.CellGuides.BottomSafe;
            var cagrGizmoBounds = new Rectangle(tableBounds.Left, cagrGizmoTop, tableBounds.Width, cagrGizmoBottomSafe - cagrGizmoTop);

            var (pushUp, slope) = StackedCagrModule.CalculateCagrOffset(plotVector.Categories, axis, auxiliary);

            var (fromPosition, toPosition) = GetCagrRenderingPositions(pushUp, slope, plotGuides, info, upLeftCategory.Index,
                        lowRightCategory.Index, tableBounds, vectorData.ArrangeData.CategoryAxis, plotVector.PlotKind);

            (fromPosition, toPosition, labelMap) = this.Arrange(auxiliary, labelMap, fromPosition, toPosition);

            // The gizmo receives the arranged and possibly widened endpoints, so it matches the
            // arrow drawn on the next step.
            accumulator.AddArtifact(StackedCagrModule.CreateCagrGizmoArtifact(auxiliary, cagrGizmoBounds, fromPosition, toPosition));

            accumulator.AddArtifactRange(StackedCagrModule.RenderCagrArrow(auxiliary, fromPosition, toPosition));

            return labelMap;
        }
    }
}
