/*
 * Lays out the children of an agenda structure in one row or column, with a gutter between
 * neighbours, and paints a background behind them. The structure and the layout settings live in
 * an immutable DataNode record, and the With methods copy it with one field changed.
 * MeasureOverride splits the available extent evenly and returns one result for each child and
 * each gutter. ArrangeOverride walks those results in the same order and places them end to end.
 */
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.Results;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Agenda;
using Dratanor.Oak.Core.SyntaxStructure;
using Grunt.Chromatics;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System;

namespace Dratanor.Oak.Core.Elements;

public sealed class StackedAgendaElement : Panel
{
    public static StackedAgendaElement Create(
        ISyntaxNodePath nodePath, 
        IAgendaStructureResult structure)
    {
        return new StackedAgendaElement(
            CreateNode(nodePath, structure)
        );
    }
    
    public StackedAgendaElement(ElementNodeArgument arg)
        : base(GetBaseArgument(arg))
    {
        Node = arg.GetNode<DataNode>();
    }

    public Color BackgroundColor => Node.BackgroundColor;

    public double Gutter => Node.Gutter;

    internal DataNode Node { get; }

    public ISyntaxNodePath NodePath => Node.NodePath;

    public Orientation Orientation => Node.Orientation;

    public IAgendaStructureResult Structure => Node.Structure;

    private static ElementNodeArgument CreateNode(
        ISyntaxNodePath nodePath, 
        IAgendaStructureResult structure)
    {
        return DefaultStack.Add(DataNode.Create(nodePath, structure));
    }

    /// <summary>
    /// Walks every measure result, gutters included, in the order MeasureOverride produced them.
    /// Before each placement, current gains the previous item's length, so the first item starts at
    /// 0 and each later one begins where the last ended. Along the axis an item gets its unclipped
    /// desired size; across it, the larger of the arranged and desired extents.
    /// </summary>
    protected override (Size, ImmutableArray<ArrangeResult>, object?) ArrangeOverride(
        MeasureResult measureResult, 
        Size arrangeSize)
    {
        var horizontal = Orientation == Orientation.Horizontal;

        var current = 0d;
        var offset = 0d;
        var results = ImmutableArray.CreateBuilder<ArrangeResult>(measureResult.Children.Length);
        
        for (var i = 0; i < measureResult.Children.Length; i++)
        {
            var result = measureResult.Children[i];
            current += offset;
            
            Rectangle rect;
            
            if (horizontal)
            {
                offset = result.UnclippedDesiredSize.Width;
                var height = Math.Max(arrangeSize.Height, result.DesiredSize.Height);
                rect = new Rectangle(current, 0, offset, height);
            }
            else
            {
                offset = result.UnclippedDesiredSize.Height;
                var width = Math.Max(arrangeSize.Width, result.DesiredSize.Width);   
                rect = new Rectangle(0, current, width, offset);
            }
            
            var arrange = result.Element.Arrange(measureResult.Children[i], rect);
            results.Add(arrange);
        }

        // The element reports arrangeSize unchanged, whatever the placed items add up to.
        return new ValueTuple<Size, ImmutableArray<ArrangeResult>, object?>(
            arrangeSize, results.MoveToImmutable(), null);
    }

    protected internal override T CreateInstance<T>(ElementNodeArgument arg)
    {
        return (new StackedAgendaElement(arg) as T)!;
    }

    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node)
    {
        return base.GetNodesReplacedBy(node)
            .Add(node as DataNode ?? Node);
    }

    protected override (Size, ImmutableArray<MeasureResult>, object?) MeasureOverride(Size availableSize)
    {
        var count = Children.Length;
        // Returning early when there are no children also avoids a division by zero below.
        if (count == 0)
            return new ValueTuple<Size, ImmutableArray<MeasureResult>, object?>(
                new Size(), ImmutableArray<MeasureResult>.Empty, null);
        
        var horizontal = Orientation == Orientation.Horizontal;
        
        var gutters = count - 1;
        // Each child gets an equal share of what is left after the gutters. A width of 300 with
        // three children and Gutter 10 gives (300 - 2 * 10) / 3 ≈ 93.33. If the gutters take more
        // than the whole extent, the share is negative.
        var side = ((horizontal ? availableSize.Width : availableSize.Height) - (gutters * Gutter)) / count;
        
        var childSize = horizontal ? availableSize.WithWidth(side) : availableSize.WithHeight(side);
        var gutterSize = horizontal ? availableSize.WithWidth(Gutter) : availableSize.WithHeight(Gutter);
        
        var length = 0d;
        var perpendicular = 0d;
        
        // A single GutterElement instance is measured for every gap.
        var gutter = GutterElement.Create();
        var results = ImmutableArray.CreateBuilder<MeasureResult>(count + gutters);

        // Indexes alternate child, gutter, child: an even i maps to Children[i / 2] and an odd i
        // to the gutter, giving 2 * count - 1 results.
        for (var i = 0; i < count + gutters; i++)
        {
            Element child;
            if (i % 2 != 0)
            {
                child = gutter;
            }
            else
            {
                child = Children[i / 2];
            }
            
            var size = i % 2 == 0 ? childSize : gutterSize;
            
            var result = child.Measure(size);
            results.Add(result);
            
            // Sizes along the axis are summed, and across it the maximum is kept. In the vertical
            // branch, length holds the widest width and perpendicular the summed height, so
            // Size(length, perpendicular) is width by height in both modes.
            if (horizontal)
            {
                length += result.UnclippedDesiredSize.Width;
                perpendicular = Math.Max(perpendicular, result.DesiredSize.Height);
            }
            else
            {
                perpendicular += result.UnclippedDesiredSize.Height;
                length = Math.Max(length, result.DesiredSize.Width);
            }
        }

        var desired = new Size(length, perpendicular);
        return new ValueTuple<Size, ImmutableArray<MeasureResult>, object?>(desired, results.MoveToImmutable(), null);
    }

    protected override (Rectangle effectiveBounds, IEnumerable<IRenderArtifact> data) RenderOverride(Rectangle bounds, object? data)
    {
        // Only the artifacts from the structure's design are kept. The solid background rectangle
        // is prepended so it comes first in the sequence, and its pen is transparent with zero
        // width so it has no visible border.
        var (_, artifacts) = Structure.Master.Design.DrawChapterObjectBackground(bounds, Structure, data);
        var backgroundArtifact = new RectangleArtifact(
            bounds,
            ZOrder,
            new SolidColorBrush(BackgroundColor),
            Pen.Create(Colors.Transparent, 0),
            data: null);
        
        return new ValueTuple<Rectangle, IEnumerable<IRenderArtifact>>(
            bounds, 
            artifacts.Prepend(backgroundArtifact));
    }

    /// <summary>
    /// Each With method copies DataNode with one field changed and passes the copy to WithNode.
    /// </summary>
    public StackedAgendaElement WithBackgroundColor(Color backgroundColor)
    {
        return WithNode<StackedAgendaElement>(Node with { BackgroundColor = backgroundColor });
    }
    
    public StackedAgendaElement WithGutter(double gutter)
    {
        return WithNode<StackedAgendaElement>(Node with { Gutter = gutter });
    }
    
    public StackedAgendaElement WithOrientation(Orientation orientation)
    {
        return WithNode<StackedAgendaElement>(Node with { Orientation = orientation });
    }

    internal sealed record DataNode(
        ISyntaxNodePath NodePath, 
        IAgendaStructureResult Structure, 
        Color BackgroundColor,
        Orientation Orientation,
        double Gutter) : IElementNode
    {
        internal static DataNode Create(ISyntaxNodePath nodePath, IAgendaStructureResult structure)
        {
            // New nodes start with a transparent background, horizontal orientation and no gutter.
            return new DataNode(nodePath, structure, Colors.Transparent, Dratanor.Elements.Primitives.Orientation.Horizontal, 0);
        }
    }
}
