/*
 * Hosts the element for one page object, identified by a PageObjectKey. It also holds the strategy
 * chosen for rendering the object and any notifications attached to it. All three values sit in a
 * Node on the element's argument stack and are read through properties. Arranging lets a single
 * optional child take the offered size. A failure while rendering is logged and answered with an
 * error element set as the child.
 */
using Dratanor.Elements;
using Dratanor.Logging;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Library.Geometry;
using System.Collections.Immutable;
using Dratanor.Elements.Results;

namespace Dratanor.Oak.Core.Elements;

public sealed class PageObjectElement : Control
{
    /// <summary>
    /// Shortcut that creates the element with an empty notification list.
    /// </summary>
    public static PageObjectElement Create(
        PageObjectKey pageObjectKey,
        PageObjectRenderingStrategy renderingStrategy) =>
            Create(pageObjectKey, renderingStrategy, []);

    public static PageObjectElement Create(
        PageObjectKey pageObjectKey,
        PageObjectRenderingStrategy renderingStrategy,
        ImmutableList<IPageObjectNotification> notifications) =>
            new(CreateStack(pageObjectKey, renderingStrategy, notifications));

    internal static ElementNodeArgument CreateStack(
        PageObjectKey pageObjectKey,
        PageObjectRenderingStrategy renderingStrategy,
        ImmutableList<IPageObjectNotification> notifications) =>
        DefaultStack.Add(new Node(pageObjectKey, renderingStrategy, notifications));

    public PageObjectElement(ElementNodeArgument arg) :
        base(GetBaseArgument(arg)) =>
        PageObjectElementNode = arg.GetNode<Node>();

    internal Node PageObjectElementNode { get; }

    public PageObjectKey PageObjectKey => PageObjectElementNode.PageObjectKey;

    public PageObjectRenderingStrategy RenderingStrategy => PageObjectElementNode.RenderingStrategy;

    public ImmutableList<IPageObjectNotification> Notifications => PageObjectElementNode.Notifications;

    protected override (Size, ImmutableArray<ArrangeResult>, object?) ArrangeOverride(
        MeasureResult measureResult,
        Size arrangeSize)
    {
        Size finalArrangeSize;
        ImmutableArray<ArrangeResult> childArrangeResults;

        if (Child is not null)
        {
            // Assumes the measure pass ran with the same child, so the child's result is the first
            // entry of measureResult.Children.
            MeasureResult measureChild = measureResult.Children[0];
            ArrangeResult arrangeChild = Child.Arrange(measureChild, new(arrangeSize));
            // The reported size combines the offered size with the child's actual bounds size
            // through Size.Max. The child's arrange result is returned as the only entry.
            finalArrangeSize = Size.Max(arrangeSize, arrangeChild.ActualBounds.Size);
            childArrangeResults = [arrangeChild];
        }
        else
        {
            // Without a child, the element takes exactly the offered size and returns no child
            // results.
            finalArrangeSize = arrangeSize;
            childArrangeResults = [];
        }

        return (finalArrangeSize, childArrangeResults, null);
    }

    protected internal override T CreateInstance<T>(ElementNodeArgument arg) =>
        (T)(object)new PageObjectElement(arg);

    /// <summary>
    /// The exception is logged first. WithChild then sets a PageObjectErrorElement, holding one
    /// RenderFailedPageObjectNotification, as this element's child.
    /// </summary>
    protected override Element FallbackReplacementOnError(Exception exception)
    {
        Logger.Log(exception);
        PageObjectErrorElement replacement =
            PageObjectErrorElement.Create([new RenderFailedPageObjectNotification()]);
        return this.WithChild(replacement);
    }

    /// <summary>
    /// A replacing Node brings a new key, strategy and notifications; any other node keeps the
    /// current Node.
    /// </summary>
    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node) =>
        base.GetNodesReplacedBy(node)
            .Add(node as Node ?? PageObjectElementNode);

    internal sealed class Node : IElementNode
    {
        public Node(
            PageObjectKey pageObjectKey,
            PageObjectRenderingStrategy renderingStrategy,
            ImmutableList<IPageObjectNotification> notifications)
        {
            // The values are stored as given, with no null checks.
            PageObjectKey = pageObjectKey;
            RenderingStrategy = renderingStrategy;
            Notifications = notifications;
        }

        public PageObjectKey PageObjectKey { get; }

        public PageObjectRenderingStrategy RenderingStrategy { get; }

        public ImmutableList<IPageObjectNotification> Notifications { get; }
    }
}
