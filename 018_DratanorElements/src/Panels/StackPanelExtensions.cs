/*
 * Changes one stack setting by passing a modified copy of the panel's Node to WithNode, and
 * returns the caller's StackPanel subtype.
 */
using Dratanor.Elements.Primitives;

namespace Dratanor.Elements.Panels
{
    public static class StackPanelExtensions
    {
        public static T WithFlowDirection<T>(this T self, FlowDirection flowDirection) where T : StackPanel
        {
            return self.WithNode<T>(self.StackPanelNode.WithFlowDirection(flowDirection));
        }

        public static T WithOrientation<T>(this T self, Orientation orientation) where T : StackPanel
        {
            return self.WithNode<T>(self.StackPanelNode.WithOrientation(orientation));
        }
    }
}
