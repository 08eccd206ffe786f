/*
 * A single-child control whose settings are kept in an immutable Node: an auto-scale flag, plus a
 * width and a height, each given as a ModableLength. When a length is relative, measuring first
 * cuts the available size to that percentage, then measures the child, then reports exactly that
 * cut size. The auto-scale flag is not used here. AutoScaleRoot reads it to shrink decorators
 * whose content was clipped. Create hands out one shared default instance with the flag off and
 * both lengths automatic.
 */
using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Results;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Elements;

public class AutoScaleDecorator : Control
{
  /// <summary>
  /// Built once in the static constructor, and Create returns this same instance every time.
  /// </summary>
  private static readonly AutoScaleDecorator s_default;

  static AutoScaleDecorator()
  {
    s_default = new AutoScaleDecorator(DefaultStack.Add(Node.Create()));
  }

  public static AutoScaleDecorator Create()
  {
    return s_default;
  }

  internal AutoScaleDecorator(ElementNodeArgument arg) : base(GetBaseArgument(arg))
  {
    AutoScaleDecoratorNode = arg.GetNode<Node>();
  }

  internal Node AutoScaleDecoratorNode { get; }

  public bool IsAutoScaleMode => AutoScaleDecoratorNode.IsAutoScaleMode;

  public ModableLength ModableHeight => AutoScaleDecoratorNode.ModableHeight;

  public ModableLength ModableWidth => AutoScaleDecoratorNode.ModableWidth;

  protected internal override T CreateInstance<T>(ElementNodeArgument arg)
  {
    return (T)(Element)new AutoScaleDecorator(arg);
  }

  protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node)
  {
    return base.GetNodesReplacedBy(node).Add((node as Node) ?? AutoScaleDecoratorNode);
  }

  protected override (Size, ImmutableArray<MeasureResult>, object) MeasureOverride(Size availableSize)
  {
    if (Child == null)
    {
      return (Size.Empty, ImmutableArray<MeasureResult>.Empty, null);
    }

    // A relative length is a percentage of the space offered, so Length 50 with 800 available
    // measures the child at 400. Infinite space is left as it is.
    if (ModableWidth.State == ModableLengthState.Relative && !double.IsInfinity(availableSize.Width))
    {
      var relativeWidth = availableSize.Width * (ModableWidth.Length / 100d);
      availableSize = availableSize.WithWidth(relativeWidth);
    }

    if (ModableHeight.State == ModableLengthState.Relative && !double.IsInfinity(availableSize.Height))
    {
      var relativeHeight = availableSize.Height * (ModableHeight.Length / 100d);
      availableSize = availableSize.WithHeight(relativeHeight);
    }

    var mr = Child.Measure(availableSize);
    var desiredSize = mr.DesiredSize;

    // After measuring, the desired size is forced to the relative size whatever the child asked
    // for, so a child wanting 500 still reports 400.
    if (ModableWidth.State == ModableLengthState.Relative && !double.IsInfinity(availableSize.Width))
    {
      desiredSize = desiredSize.WithWidth(availableSize.Width);
    }

    if (ModableHeight.State == ModableLengthState.Relative && !double.IsInfinity(availableSize.Height))
    {
      desiredSize = desiredSize.WithHeight(availableSize.Height);
    }

    return (desiredSize, ImmutableArray.Create(mr), null);
  }

  /// <summary>
  /// Immutable settings for the decorator. The With methods return new nodes, and the parameterless
  /// Create returns the shared default.
  /// </summary>
  internal class Node : IElementNode
  {
    internal static Node Create()
    {
      return s_default;
    }

    internal static Node Create(bool isAutoSizeMode, ModableLength width, ModableLength height)
    {
      return new Node(isAutoSizeMode, width, height);
    }

    private Node(bool isAutoScaleMode, ModableLength width, ModableLength height)
    {
      IsAutoScaleMode = isAutoScaleMode;
      ModableWidth = width;
      ModableHeight = height;
    }

    private static readonly Node s_default = new Node(false, ModableLength.Automatic, ModableLength.Automatic);

    internal bool IsAutoScaleMode { get; }

    public ModableLength ModableHeight { get; }

    public ModableLength ModableWidth { get; }

    internal Node WithAutoScaleMode(bool autoScaleMode)
    {
      return Create(autoScaleMode, ModableWidth, ModableHeight);
    }

    internal Node WithSize(ModableLength width, ModableLength height)
    {
      return Create(IsAutoScaleMode, width, height);
    }
  }
}
