using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Library.Extensions;
using Pen = Dratanor.Elements.Primitives.Pen;
using SolidColorBrush = Dratanor.Elements.Primitives.SolidColorBrush;
using Vector = Dratanor.Library.Geometry.Vector;

namespace Dratanor.Oak.Core.Tree;

/// <summary>
/// A bounding volume tree of plot elements: each leaf holds one element and each inner node the
/// box around its two children, so a query only walks the branches its area or ray reaches. The
/// tree changes in place.
/// </summary>
public sealed class CollidablesTree
{
    private sealed class Node
    {
        public AABB Box;
        public Node? Parent;
        public Node? Left;
        public Node? Right;
        public ICollidablePlotElement? Element;

        public bool IsLeaf => Element is not null;
    }

    private readonly Dictionary<ICollidablePlotElement, Node> _leaves = new(ReferenceEqualityComparer.Instance);
    private Node? _root;

    public static CollidablesTree Empty => new();

    public static CollidablesTree Build(IEnumerable<ICollidablePlotElement> elements)
    {
        var tree = new CollidablesTree();
        foreach (var element in elements)
        {
            tree.Insert(element);
        }
        return tree;
    }

    public static CollidablesTree Build(ICollidablePlotElement element) => Build([element]);

    /// <summary>
    /// The box around every element; empty for an empty tree.
    /// </summary>
    public Rectangle Bounds => _root is null ? Rectangle.Empty : _root.Box.ToRectangle();

    /// <summary>
    /// The elements, read at once, so the tree may change while they are walked.
    /// </summary>
    public IEnumerable<ICollidablePlotElement> Objects => Leaves(_root).Select(x => x.Element!).ToList();

    private static IEnumerable<Node> Leaves(Node? node)
    {
        if (node is null)
        {
            yield break;
        }

        var stack = new Stack<Node>();
        stack.Push(node);
        while (stack.Count > 0)
        {
            var current = stack.Pop();
            if (current.IsLeaf)
            {
                yield return current;
                continue;
            }
            stack.Push(current.Right!);
            stack.Push(current.Left!);
        }
    }

    /// <summary>
    /// Puts the element beside the leaf whose box grows least by taking it in; an element already
    /// in the tree is moved to its new place.
    /// </summary>
    public void Insert(ICollidablePlotElement element)
    {
        Remove(element);

        var leaf = new Node { Box = new AABB(element.BoundingBox), Element = element };
        _leaves[element] = leaf;

        if (_root is null)
        {
            _root = leaf;
            return;
        }

        var sibling = _root;
        while (!sibling.IsLeaf)
        {
            var left = sibling.Left!;
            var right = sibling.Right!;
            var leftGrowth = left.Box.Union(leaf.Box).Cost - left.Box.Cost;
            var rightGrowth = right.Box.Union(leaf.Box).Cost - right.Box.Cost;
            sibling = leftGrowth <= rightGrowth ? left : right;
        }

        var parent = new Node { Box = sibling.Box.Union(leaf.Box), Parent = sibling.Parent, Left = sibling, Right = leaf };
        ReplaceChild(sibling.Parent, sibling, parent);
        sibling.Parent = parent;
        leaf.Parent = parent;
        Refit(parent.Parent);
    }

    /// <summary>
    /// Takes the element out; its sibling takes the place of their parent. An element not in the
    /// tree leaves it as it is.
    /// </summary>
    public void Remove(ICollidablePlotElement element)
    {
        if (!_leaves.Remove(element, out var leaf))
        {
            return;
        }

        var parent = leaf.Parent;
        if (parent is null)
        {
            _root = null;
            return;
        }

        var sibling = ReferenceEquals(parent.Left, leaf) ? parent.Right! : parent.Left!;
        sibling.Parent = parent.Parent;
        ReplaceChild(parent.Parent, parent, sibling);
        Refit(sibling.Parent);
    }

    public void Replace(ICollidablePlotElement oldElement, ICollidablePlotElement newElement)
    {
        Remove(oldElement);
        Insert(newElement);
    }

    /// <summary>
    /// The elements whose boxes overlap the rectangle by more than the tolerance, as
    /// <see cref="Library.Extensions.RectangleExtensions.CollidesWith"/> counts overlap.
    /// </summary>
    public IEnumerable<ICollidablePlotElement> Intersect(Rectangle rectangle, float tolerance)
    {
        if (rectangle.IsEmpty)
        {
            return [];
        }

        var area = new AABB(rectangle);
        return Walk(box => box.Overlaps(area, 0))
            .Where(x => Library.Extensions.RectangleExtensions.CollidesWith(rectangle, x.BoundingBox, tolerance))
            .ToList();
    }

    /// <summary>
    /// The elements whose boxes the ray from start along the unit direction reaches within the
    /// given distance.
    /// </summary>
    public IEnumerable<ICollidablePlotElement> Intersect(Vector2 start, Vector2 direction, float maxDistance)
    {
        var invDirection = Vector2.One / direction;
        return Walk(box => box.Intersect(start, invDirection, maxDistance)).ToList();
    }

    /// <summary>
    /// The elements that draw themselves.
    /// </summary>
    public IEnumerable<IRenderableMapElement> Render(Vector offset, Rectangle clipBounds) =>
        Objects.OfType<IRenderableMapElement>();

    /// <summary>
    /// Every node's box as an outline at z 999, leaves filled, so the tree's shape can be seen.
    /// </summary>
    public IEnumerable<IRenderArtifact> DebugRender(Vector offset, Rectangle clipBounds)
    {
        var nodes = new Stack<Node>();
        if (_root is not null)
        {
            nodes.Push(_root);
        }

        while (nodes.Count > 0)
        {
            var node = nodes.Pop();
            var fill = node.IsLeaf
                ? new SolidColorBrush(global::Grunt.Chromatics.Color.FromArgb(50, 255, 0, 0))
                : SolidColorBrush.Transparent;
            yield return new RectangleArtifact(node.Box.ToRectangle().Offset(offset), 999, fill,
                                               Pen.Create(global::Grunt.Chromatics.Color.FromArgb(100, 0, 0, 255), 1), null);
            if (!node.IsLeaf)
            {
                nodes.Push(node.Left!);
                nodes.Push(node.Right!);
            }
        }
    }

    private IEnumerable<ICollidablePlotElement> Walk(Func<AABB, bool> reaches)
    {
        if (_root is null)
        {
            yield break;
        }

        var stack = new Stack<Node>();
        stack.Push(_root);
        while (stack.Count > 0)
        {
            var node = stack.Pop();
            if (!reaches(node.Box))
            {
                continue;
            }

            if (node.IsLeaf)
            {
                yield return node.Element!;
                continue;
            }

            stack.Push(node.Right!);
            stack.Push(node.Left!);
        }
    }

    private void ReplaceChild(Node? parent, Node oldChild, Node newChild)
    {
        if (parent is null)
        {
            _root = newChild;
        }
        else if (ReferenceEquals(parent.Left, oldChild))
        {
            parent.Left = newChild;
        }
        else
        {
            parent.Right = newChild;
        }
    }

    private static void Refit(Node? node)
    {
        for (; node is not null; node = node.Parent)
        {
            node.Box = node.Left!.Box.Union(node.Right!.Box);
        }
    }
}
