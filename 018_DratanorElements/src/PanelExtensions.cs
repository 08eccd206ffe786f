/*
 * Gives any Panel subtype fluent, non-mutating child editing. Each method builds a new Panel.Node
 * from the current PanelNode and hands it to WithNode<T>, so the concrete panel type carries
 * through chained calls. The original panel's node is left as it was, because Node operations
 * return new instances.
 */
using System.Collections.Generic;
using System.Collections.Immutable;

namespace Dratanor.Elements;

public static class PanelExtensions
{
    public static T AddChild<T>(this T self, Element child) where T : Panel
    {
        return self.WithNode<T>(self.PanelNode.AddChild(child));
    }

    public static T RemoveChild<T>(this T self, Element child) where T : Panel
    {
        return self.WithNode<T>(self.PanelNode.RemoveChild(child));
    }

    public static T ReplaceChild<T>(this T self, Element old, Element child) where T : Panel
    {
        return self.WithNode<T>(self.PanelNode.ReplaceChild(old, child));
    }

    public static T WithChildren<T>(this T self, IEnumerable<Element> children) where T : Panel
    {
        // The sequence is materialized once into an ImmutableArray that replaces all existing
        // children.
        return self.WithNode<T>(Panel.Node.WithChildren(children.ToImmutableArray()));
    }

    public static T WithChildren<T>(this T self, params ImmutableArray<Element> children) where T : Panel
    {
        return self.WithNode<T>(Panel.Node.WithChildren(children));
    }
}
