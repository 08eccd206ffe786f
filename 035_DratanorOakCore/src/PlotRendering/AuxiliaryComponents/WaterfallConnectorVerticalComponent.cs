/*
 * Builds the connector line between two waterfall stacks on a vertical categorical plot. Static
 * Arrange adds one WaterfallConnectorMapElement to the map, or returns the map unchanged when the
 * space or vector type does not match or the element cannot be built. Here values map to x, and
 * the line runs from the bottom edge of the left stack's category to the top edge of the right
 * stack's category. The private constructor means the class is used only through Arrange.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering.AuxiliaryComponents
{
    public sealed class WaterfallConnectorVerticalComponent
    {
        public static IPlotArrangeMap Arrange(WaterfallConnectorResult connector, WaterfallData waterfallData, ICategoryBoundsLocator boundsLocator,
            PlotVectorArrangePackage vectorPackage, IPlotArrangeMap arrangeMap)
        {
            if (vectorPackage.Space is not VerticalCategoricalPlotSpace space ||
                vectorPackage.PlotVector is not PlotVectorVertical)
            {
                return arrangeMap;
            }

            WaterfallConnectorMapElement? connectorMapElement = CreateConnectorMapElement(connector, waterfallData, boundsLocator, space);
            if (connectorMapElement is null)
                return arrangeMap;
            return arrangeMap.Add(connectorMapElement);
        }

        private WaterfallConnectorVerticalComponent()
        {

        }

        /// <summary>
        /// Returns null when either stack, either value or either bar edge is missing, or when
        /// either value is clipped.
        /// </summary>
        private static WaterfallConnectorMapElement? CreateConnectorMapElement(WaterfallConnectorResult connector, WaterfallData waterfallData, ICategoryBoundsLocator boundsLocator, VerticalCategoricalPlotSpace space)
        {
            WaterfallStackData? left = waterfallData.FindStack(connector.Connector.Definition.Left);
            WaterfallStackData? right = waterfallData.FindStack(connector.Connector.Definition.Right);
            if (left is null || right is null)
                return null;

            double? leftValue = left.ValueAt(connector.Connector.Definition.Left);
            double? rightValue = right.ValueAt(connector.Connector.Definition.Right);
            if (leftValue is null || rightValue is null)
                return null;

            (double leftX, ClippingLocation leftClippingLocation) = space.ValueClippedPosition(leftValue.Value);
            (double rightX, ClippingLocation rightClippingLocation) = space.ValueClippedPosition(rightValue.Value);
            // A connector is drawn only when both values fall inside the plot; a clipped end hides
            // the whole connector.
            if (leftClippingLocation != ClippingLocation.None || rightClippingLocation != ClippingLocation.None)
                return null;

            // The left stack is left from its bottom bound and the right stack is entered at its
            // top bound, each read from the first bar of that stack's category.
            double? bottomBounds = boundsLocator.GetBottomBoundsByCategoryIndex(left.CategoryIndex);
            double? topBounds = boundsLocator.GetTopBoundsByCategoryIndex(right.CategoryIndex);
            if (bottomBounds is null || topBounds is null)
                return null;

            return new WaterfallConnectorMapElement(new Point(leftX, bottomBounds.Value),
                new Point(rightX, topBounds.Value), connector);
        }
    }
}
