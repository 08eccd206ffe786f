/*
 * A panel that tags an agenda column with its syntax node path, column key, selection scope and
 * background color, all held in one immutable DataNode record that is added to the element's node
 * argument. Create starts with a transparent background, and WithBackgroundColor swaps in a
 * changed copy of the record. Measuring offers every child the full available size and keeps the
 * largest desired size, and arranging gives every child the whole rectangle, so the children
 * overlap rather than sit side by side.
 */
using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Results;
using Dratanor.Library.Geometry;
using Grunt.Chromatics;
using Dratanor.Oak.Core.Agenda;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Elements;

public sealed class AgendaColumnElement : Panel
{
  public static AgendaColumnElement Create(ISyntaxNodePath nodePath,
    AgendaStructureColumnKey columnKey,
    SelectionScope selectionScope)
  {
    return new AgendaColumnElement(CreateNode(nodePath, columnKey, selectionScope, Colors.Transparent));
  }

  public AgendaColumnElement(ElementNodeArgument arg) : base(GetBaseArgument(arg))
  {
    // Picks out the DataNode that CreateNode or GetNodesReplacedBy added to the argument.
    Node = arg.GetNode<DataNode>();
  }

  public Color BackgroundColor => Node.BackgroundColor;

  public AgendaStructureColumnKey ColumnKey => Node.ColumnKey;

  internal DataNode Node { get; }

  public ISyntaxNodePath NodePath => Node.NodePath;

  public SelectionScope SelectionScope => Node.SelectionScope;

  private static ElementNodeArgument CreateNode(ISyntaxNodePath nodePath, AgendaStructureColumnKey columnKey, SelectionScope selectionScope, Color backgroundColor)
  {
    return DefaultStack.Add(new DataNode(nodePath, columnKey, selectionScope, backgroundColor));
  }

  protected override (Size, ImmutableArray<ArrangeResult>, object) ArrangeOverride(MeasureResult measureResult, Size arrangeSize)
  {
    var childrenArrangeResults = ImmutableArray.CreateBuilder<ArrangeResult>(Children.Length);
    foreach (var child in measureResult.Children)
    {
      // Each child gets the full rectangle from the origin, so children are stacked on top of one
      // another.
      var childResult = child.Element.Arrange(child, new Rectangle(arrangeSize));
      childrenArrangeResults.Add(childResult);
    }
    return (arrangeSize, childrenArrangeResults.MoveToImmutable(), null);
  }

  protected internal override T CreateInstance<T>(ElementNodeArgument arg)
  {
    return (T)(Element)new AgendaColumnElement(arg);
  }

  protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node)
  {
    // When the replacement is not a DataNode, the current DataNode is kept so the rebuilt element
    // still carries its column data.
    return base.GetNodesReplacedBy(node).Add((node as DataNode) ?? Node);
  }

  protected override (Size, ImmutableArray<MeasureResult>, object) MeasureOverride(Size availableSize)
  {
    var childrenResults = ImmutableArray.CreateBuilder<MeasureResult>(Children.Length);
    var totalDesiredSize = default(Size);
    foreach (var child in Children)
    {
      var mr = child.Measure(availableSize);
      childrenResults.Add(mr);

      // Keeps the running maximum of child sizes, so the panel asks for room for its biggest
      // child, not the sum of all children.
      totalDesiredSize = Size.Max(totalDesiredSize, mr.DesiredSize);
    }

    return (totalDesiredSize, childrenResults.MoveToImmutable(), null);
  }

  public AgendaColumnElement WithBackgroundColor(Color backgroundColor)
  {
    // The with-expression copies the record with only the color changed, and WithNode puts that
    // copy into a new element.
    return WithNode<AgendaColumnElement>(Node with { BackgroundColor = backgroundColor });
  }

  internal sealed record DataNode(ISyntaxNodePath NodePath, AgendaStructureColumnKey ColumnKey, SelectionScope SelectionScope, Color BackgroundColor) : IElementNode;
}
