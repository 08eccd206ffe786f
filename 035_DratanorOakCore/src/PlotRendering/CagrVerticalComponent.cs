/*
 * Places and draws a CAGR arrow on a vertical plot vector, where categories run down rows and
 * values along X. Render checks its packages and resolves the from and to categories. It gets a
 * push and a slope from StackedCagrModule and converts them into two points. Arrange moves the
 * points and the optional label to the right until they clear the existing label map, and
 * registers them in the map. The gizmo and arrow artifacts are then added to the shared
 * accumulator, and the updated map is returned for later components.
 */
using Dratanor.Elements.Artifacts;
using Dratanor.Foundation;
using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Library.Geometry;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Rendering;
using Dratanor.Oak.Core;

namespace Dratanor.Oak.Core.PlotRendering
{
    // Renders a Compound Annual Growth Arrow.
    public  class CagrVerticalComponent: IAuxiliaryComponentVertical<StackedCagrAuxiliary>
    {
        /// <summary>
        /// The constructor is private, so this is the only instance, and it carries no per-call
        /// state.
        /// </summary>
        public static readonly CagrVerticalComponent Instance = new CagrVerticalComponent();

        private CagrVerticalComponent()
        {
        }

        /// <summary>
        /// Arranges the start and end point of the cagr arrow
        /// </summary>
        private (Point start, Point end, IPlotArrangeMap labelMap) Arrange(StackedCagrAuxiliary auxiliary, IPlotArrangeMap map, Point start, Point end)
        {
            // The label is centred between the endpoints: start (40,100) and end (70,200) give
            // (55,150).
            var middle = start + ((end - start) / 2);

            var labelPoint = auxiliary.Label.PipeMaybe(chartLabel =>
            {
                var size = LabelRenderingResource.Measure(chartLabel);
                var rect = new Rectangle(middle.X - size.Width / 2, middle.Y - size.Height / 2, size.Width, size.Height);

                return new PositionableLabelPoint(chartLabel.Element, rect);
            });

            // An 8x8 box around each endpoint reserves space for the arrow ends in the collision
            // map.
            var fromPoint = new AuxiliaryRoot(new Rectangle(start.X - 4, start.Y - 4, 8, 8), auxiliary);
            var toPoint = new AuxiliaryRoot(new Rectangle(end.X - 4, end.Y - 4, 8, 8), auxiliary);

            // Direction (1,0) pushes the group to the right. Inflating by 9 horizontally and 2
            // vertically keeps the larger clearance along the value direction.
            var offset = CollisionModule.OffsetToAvoidCollisions(map, new Vector(1, 0),
                    labelPoint.PipeNullable(x => x.BoundingBox.Inflate(new Size(9, 2))).GetValueOrDefault(),
                    fromPoint.BoundingBox.Inflate(new Size(9, 2)),
                    toPoint.BoundingBox.Inflate(new Size(9, 2))
                );

            // The same offset is applied to the label, the boxes and the points, so they stay
            // aligned.
            labelPoint = labelPoint.PipeMaybe(x => x.Offset(offset));
            fromPoint = fromPoint.Offset(offset);
            toPoint = toPoint.Offset(offset);
            start = start + offset;
            end = end + offset;

            // The map is extended only after offsetting, so later items see the final boxes.
            if (labelPoint.HasValue)
                map = map.Add(labelPoint.Value);
            map = map.Add(fromPoint).Add(toPoint);

            // Near-coincident endpoints are stretched 30 up and 30 down into a 60-tall arrow. The
            // map keeps the boxes from before the stretch.
            if (start.IsCloseTo(end))
            {
                start = start + new Vector(0, -30);
                end = end + new Vector(0, 30);
            }

            return (start, end, map);
        }

        /// <summary>
        /// X starts at Origin + pushUp and the end moves by slope: Origin 100, pushUp 20 and slope
        /// 35 give a from X of 120 and a to X of 155. Each Y is the vertical centre of that
        /// category's row, offset by the table top.
        /// </summary>
        private static (Point fromPosition, Point toPosition) GetCagrRenderingPositions(
            double pushUp,
            double slope,
            PlotGuides plotGuides,
            Elements.IMatrixInfoProvider info,
            int fromCategoryIndex,
            int toCategoryIndex,
            Rectangle tableBounds)
        {
            double toPositionX, toPositionY, fromPositionX, fromPositionY;

            fromPositionX = plotGuides.Origin + pushUp;
            toPositionX = (slope) + plotGuides.Origin + pushUp;
            fromPositionY = tableBounds.Top + ((info.GetRowTop(fromCategoryIndex) + info.GetRowBottom(fromCategoryIndex)) / 2);
            toPositionY = tableBounds.Top + ((info.GetRowTop(toCategoryIndex) + info.GetRowBottom(toCategoryIndex)) / 2);

            return (new Point(fromPositionX, fromPositionY), new Point(toPositionX, toPositionY));
        }


        /// <summary>
        /// Calculates the column and stack gap when an auxiliary item is present.
        /// </summary>
        /// <param name="stackedCagrAuxiliary">Cagr auxiliary</param>
        /// <param name="vector">The plot vector</param>
        /// <param name="axis">The axis to calculate the column and stack gap for.</param>
        /// <returns>A tuple of doubles.</returns>
        public (double column, double stack) CalculateSpacing(StackedCagrAuxiliary stackedCagrAuxiliary, PlotVectorVertical vector, IValueAxis axis)
        {
            return StackedCagrModule.CalculateCagrSpacing(stackedCagrAuxiliary, vector.Categories, axis);
        }

        /// <summary>
        /// Both packages are checked up front; the auxiliary itself is not null-checked before
        /// ZOrder is read.
        /// </summary>
        public IPlotArrangeMap Render(StackedCagrAuxiliary auxiliary, PlotRenderingPackage plotData, PlotVectorVerticalRenderingPackage vectorData,
            IPlotArrangeMap labelMap)
        {
            if (plotData == null) throw new ArgumentNullException(nameof(plotData));
            if (vectorData == null) throw new ArgumentNullException(nameof(vectorData));

           var zorder = auxiliary.ZOrder;
            var tableBounds = plotData.TableBounds;
            var info = plotData.Info;
            var accumulator = plotData.Accumulator;
            var plotGuides = vectorData.PlotGuides;
            var plotVector = vectorData.PlotVector;
            var axis = vectorData.ArrangeData.ValueAxis;

            // If an index is not among the categories, the start falls back to the first category
            // and the end to the last. An empty Categories makes First and Last throw.
            var upLeftCategory =
                    plotVector.Categories.Where(x => x.Index == auxiliary.FromCategoryIndex).FirstOrDefault() 
                    ?? plotVector.Categories.First();
            
            var lowRightCategory =
                    plotVector.Categories.Where(x => x.Index == auxiliary.ToCategoryIndex).FirstOrDefault() 
                    ?? plotVector.Categories.Last();

            if (upLeftCategory == null || lowRightCategory == null)
                return labelMap;

            // The gizmo band spans the full table height and the cell's safe horizontal range
            // between LeftSafe and RightSafe.
            var cagrGizmoLeft = vectorData.CellGuides.LeftSafe;
            var cagrGizmoRightSafe = vectorData.CellGuides.RightSafe;
            var cagrGizmoBounds = new Rectangle(cagrGizmoLeft, tableBounds.Top, cagrGizmoRightSafe - cagrGizmoLeft, tableBounds.Height);

            var (pushUp, slope) = StackedCagrModule.CalculateCagrOffset(plotVector.Categories, axis, auxiliary);

            var (fromPosition, toPosition) = GetCagrRenderingPositions(pushUp, slope, plotGuides, info, upLeftCategory.Index, 
                lowRightCategory.Index, tableBounds);

            (fromPosition, toPosition, labelMap) = this.Arrange(auxiliary, labelMap, fromPosition, toPosition);

            // The gizmo uses the arranged endpoints so that it lines up with the arrow artifacts
            // added next.
            accumulator.AddArtifact(StackedCagrModule.CreateCagrGizmoArtifact(auxiliary, cagrGizmoBounds, fromPosition, toPosition));

            accumulator.AddArtifactRange(StackedCagrModule.RenderCagrArrow(auxiliary, fromPosition, toPosition));

            return labelMap;
        }
    }
}
