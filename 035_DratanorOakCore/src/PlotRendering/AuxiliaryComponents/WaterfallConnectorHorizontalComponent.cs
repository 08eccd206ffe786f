/*
 * Builds the connector line between two waterfall stacks on a horizontal categorical plot. Static
 * Arrange adds one WaterfallConnectorMapElement to the map, or returns the map unchanged when the
 * space or vector type does not match or the element cannot be built. The line runs from the right
 * edge of the left stack's category to the left edge of the right stack's category. Each end sits
 * at the y of its own stack value. The private constructor means the class is used only through
 * Arrange.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering.AuxiliaryComponents
{
    public sealed class WaterfallConnectorHorizontalComponent
    {
        public static IPlotArrangeMap Arrange(WaterfallConnectorResult connector, WaterfallData waterfallResult, ICategoryBoundsLocator boundsLocator,
            PlotVectorArrangePackage vectorPackage, IPlotArrangeMap arrangeMap)
        {
            if (vectorPackage.Space is not HorizontalCategoricalPlotSpace space ||
                vectorPackage.PlotVector is not PlotVectorHorizontal)
            {
                return arrangeMap;
            }

            WaterfallConnectorMapElement? connectorMapElement = CreateConnectorMapElement(connector, waterfallResult, boundsLocator, space);
            if (connectorMapElement is null)
                return arrangeMap;
            return arrangeMap.Add(connectorMapElement);
        }

        private WaterfallConnectorHorizontalComponent()
        {

        }

        /// <summary>
        /// Returns null when either stack, either value or either bar edge is missing, or when
        /// either value is clipped.
        /// </summary>
        private static WaterfallConnectorMapElement? CreateConnectorMapElement(WaterfallConnectorResult connector, WaterfallData waterfallData, ICategoryBoundsLocator boundsLocator, HorizontalCategoricalPlotSpace space)
        {
            WaterfallStackData? left = waterfallData.FindStack(connector.Connector.Definition.Left);
            WaterfallStackData? right = waterfallData.FindStack(connector.Connector.Definition.Right);
            if (left is null || right is null)
                return null;

            double? leftValue = left.ValueAt(connector.Connector.Definition.Left);
            double? rightValue = right.ValueAt(connector.Connector.Definition.Right);
            if (leftValue is null || rightValue is null)
                return null;

            (double leftY, ClippingLocation leftClippingLocation) = space.ValueClippedPosition(leftValue.Value);
            (double rightY, ClippingLocation rightClippingLocation) = space.ValueClippedPosition(rightValue.Value);
            // A connector is drawn only when both values fall inside the plot; a clipped end hides
            // the whole connector.
            if (leftClippingLocation != ClippingLocation.None || rightClippingLocation != ClippingLocation.None)
                return null;

            // The connector leaves the left stack from its right edge and enters the right stack
            // at its left edge, so it spans the gap between the two bars.
            double? rightBounds = boundsLocator.GetRightBoundsByCategoryIndex(left.CategoryIndex);
            double? leftBounds = boundsLocator.GetLeftBoundsByCategoryIndex(right.CategoryIndex);
            if (rightBounds is null || leftBounds is null)
                return null;

            return new WaterfallConnectorMapElement(new Point(rightBounds.Value, leftY),
                new Point(leftBounds.Value, rightY), connector);
        }
    }
}
