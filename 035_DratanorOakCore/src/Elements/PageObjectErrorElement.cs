/*
 * Marks a page object that could not be shown by drawing a white rectangle with a thin dark red
 * outline over its bounds. Its notifications are kept in a Node on the argument stack and exposed
 * unchanged. PageObjectElement creates one of these with a RenderFailedPageObjectNotification when
 * rendering fails.
 */
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.NotificationSystem;
using Grunt.Chromatics;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Elements;

public sealed class PageObjectErrorElement : Control
{
    public static PageObjectErrorElement Create(
        ImmutableList<IPageObjectNotification> notifications) =>
            new(CreateStack(notifications));

    internal static ElementNodeArgument CreateStack(
        ImmutableList<IPageObjectNotification> notifications) =>
            DefaultStack.Add(Node.Create(notifications));

    public PageObjectErrorElement(ElementNodeArgument arg) :
        base(GetBaseArgument(arg)) =>
        PageObjectErrorElementNode = arg.GetNode<Node>();

    public ImmutableList<IPageObjectNotification> Notifications =>
        PageObjectErrorElementNode.Notifications;

    internal Node PageObjectErrorElementNode { get; }

    /// <summary>
    /// Rebuilds an element of this type from an argument; the constructor expects a Node on that
    /// argument.
    /// </summary>
    protected internal override T CreateInstance<T>(ElementNodeArgument arg) =>
        (T)(object)new PageObjectErrorElement(arg);

    /// <summary>
    /// A replacing Node brings new notifications; any other node keeps the current ones.
    /// </summary>
    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node) =>
        base.GetNodesReplacedBy(node)
            .Add(node as Node ?? PageObjectErrorElementNode);

    protected override IEnumerable<IRenderArtifact> RenderControl(Rectangle bounds, object? data)
    {
        yield return new RectangleArtifact(
            bounds,
            ZOrder,
            new SolidColorBrush(Colors.White),
            Pen.Create(Colors.DarkRed, 0.1),
            null
            );
    }

    internal sealed class Node : IElementNode
    {
        internal static Node Create(ImmutableList<IPageObjectNotification> notifications) =>
            new(notifications);

        /// <summary>
        /// Stores the list as given; no null check is made.
        /// </summary>
        public Node(ImmutableList<IPageObjectNotification> notifications) =>
            Notifications = notifications;

        public ImmutableList<IPageObjectNotification> Notifications { get; }
    }
}
