using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Results;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.DocumentModel.Templating;

namespace Dratanor.Oak.Core.Elements;

/// <summary>
/// The page: each child (a page object element) carries a PageLayoutTag with its page object's position and is
/// measured and arranged within those bounds; a child without bounds is placed at the page's origin in its own size.
/// </summary>
public sealed class PagePanel : Panel
{
    private static new ElementNodeArgument DefaultStack { get; } = Panel.DefaultStack.Add(Node.Instance);

    private PagePanel(ElementNodeArgument arg) : base(GetBaseArgument(arg))
    {
        PagePanelNode = arg.GetNode<Node>();
    }

    private Node PagePanelNode { get; }

    public static PagePanel Create() => new(DefaultStack);

    private static Rectangle? GetBounds(Element child)
        => child.LayoutTag is PageLayoutTag { Position: IBoundsDefinition bounds } ? bounds.Bounds : null;

    protected override (Size, ImmutableArray<MeasureResult>, object?) MeasureOverride(Size availableSize)
    {
        var measured = ImmutableArray.CreateBuilder<MeasureResult>(Children.Length);
        foreach (var child in Children)
        {
            measured.Add(child.Measure(GetBounds(child)?.Size ?? availableSize));
        }

        return (availableSize, measured.MoveToImmutable(), null);
    }

    protected override (Size, ImmutableArray<ArrangeResult>, object?) ArrangeOverride(MeasureResult measureResult, Size arrangeSize)
    {
        var arranged = ImmutableArray.CreateBuilder<ArrangeResult>(measureResult.Children.Length);
        foreach (var child in measureResult.Children)
        {
            var region = GetBounds(child.Element) ?? new Rectangle(child.DesiredSize);
            arranged.Add(child.Element.Arrange(child, region));
        }

        return (arrangeSize, arranged.MoveToImmutable(), null);
    }

    protected internal override T CreateInstance<T>(ElementNodeArgument arg) => (T)(Element)new PagePanel(arg);

    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node)
        => base.GetNodesReplacedBy(node).Add(node as Node ?? PagePanelNode);

    /// <summary>
    /// The position of a page object on the page.
    /// </summary>
    public sealed class PageLayoutTag(IPositionDefinition position) : LayoutTag
    {
        public IPositionDefinition Position { get; } = position;
    }

    private sealed class Node : IElementNode
    {
        public static Node Instance { get; } = new();
    }
}
