/*
 * Sets a control's child by passing a new child-bearing node to WithNode.
 */
namespace Dratanor.Elements;

public static class ControlExtensions
{
    public static T WithChild<T>(this T self, Element child) where T : Control
        => self.WithNode(self.ControlNode.WithChild(child));
}
