/*
 * A single-child control that shrinks AutoScaleDecorator elements in its subtree until their
 * content fits. MeasureOverride measures the child, and AnalyseMeasureNode walks the measure
 * result to find clipped auto-scale decorators, taking the smallest scale factor at the shallowest
 * decorator depth. ComputeUpdatedTree then rebuilds the element tree with the widths and heights
 * of that depth's decorators multiplied by the factor, and the loop measures the new tree again.
 * It stops when nothing is clipped or after a bounded number of retries. Nested AutoScaleRoot
 * elements are skipped, so each root handles only its own part of the tree.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Results;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.Elements;

public class AutoScaleRoot : Control
{
  internal static ElementNodeArgument DefaultStack { get; }

  static AutoScaleRoot()
  {
    DefaultStack = Control.DefaultStack.Add(Node.Create());
    s_defaultInstance = new AutoScaleRoot(DefaultStack);
  }

  public static AutoScaleRoot Create()
  {
    return s_defaultInstance;
  }

  internal AutoScaleRoot(ElementNodeArgument arg) : base(GetBaseArgument(arg))
  {
    AutoScaleRootNode = arg.GetNode<Node>();
  }

  internal Node AutoScaleRootNode { get; }

  /// <summary>
  /// Returns (fits, level, factor). Fits is false when some clipped auto-scale decorator below
  /// needs shrinking. Level is the depth of the shallowest such decorator, counting only
  /// AutoScaleDecorator ancestors. Factor is the smallest factor found at that depth. A null node
  /// or a nested AutoScaleRoot counts as fitting, so its subtree is not scanned.
  /// </summary>
  private (bool, int, double) AnalyseMeasureNode(MeasureResult node, int level)
  {
    if (node == null || node.Element is AutoScaleRoot)
    {
      return (true, -1, 1d);
    }

    if (node.Element is AutoScaleDecorator scaleElement)
    {
      double scaleFactor = 1;
      if (scaleElement.IsAutoScaleMode && node.IsClipped)
      {
        // The factor is the clipped size minus margins, floored at c_minSize, divided by the
        // unclipped size. For example, a desired width of 210 with 10 of margins and an unclipped
        // width of 400 gives 200/400 = 0.5. Only sides with a set, non-NaN Width or Height count.
        if (!double.IsNaN(scaleElement.Width))
        {
          var hm = node.Element.Margin.Left + node.Element.Margin.Right;
          scaleFactor = Math.Min(scaleFactor,
            Math.Max(node.DesiredSize.Width - hm, c_minSize) / node.UnclippedDesiredSize.Width);
        }

        if (!double.IsNaN(scaleElement.Height))
        {
          var vm = node.Element.Margin.Top + node.Element.Margin.Bottom;
          scaleFactor = Math.Min(scaleFactor,
            Math.Max(node.DesiredSize.Height - vm, c_minSize) / node.UnclippedDesiredSize.Height);
        }

        // A decorator that needs shrinking ends the descent, so decorators inside it are not
        // examined in this pass.
        if (scaleFactor < 1)
        {
          return (false, level, scaleFactor);
        }
      }

      // Every decorator that is not shrunk here still raises the level, so the depth counting
      // matches the counting in ComputeUpdatedTree.
      level++;
    }

    int minLevelScalable = -1;
    double minScalable = 1;
    bool result = true;

    foreach (var child in node.Children)
    {
      var res = AnalyseMeasureNode(child, level);
      if (!res.Item1)
      {
        result = false;
        // A shallower hit replaces the current choice. Hits at the same level keep the smaller
        // factor, because ComputeUpdatedTree applies that one factor to every auto-scale decorator
        // at that level.
        if (minLevelScalable == -1 || res.Item2 < minLevelScalable)
        {
          minLevelScalable = res.Item2;
          minScalable = res.Item3;
        }
        else if (res.Item2 == minLevelScalable)
        {
          minScalable = Math.Min(minScalable, res.Item3);
        }
      }
    }

    return (result, minLevelScalable, minScalable);
  }

  private Element CalculateUpdatedChildTree(MeasureResult source)
  {
    var (result, targetLevel, scaleFactor) = AnalyseMeasureNode(source, 0);
    if (result)
    {
      // Null tells MeasureOverride that the tree fits and the loop can stop.
      return null;
    }

    return ComputeUpdatedTree(source.Element, 0, targetLevel, scaleFactor);
  }

  private Element ComputeUpdatedTree(Element node, int level, int targetLevel, double scaleFactor)
  {
    // Anything deeper than the target level is returned unchanged, and so is a nested
    // AutoScaleRoot.
    if (level > targetLevel || (node is AutoScaleRoot))
    {
      return node;
    }

    if (node is AutoScaleDecorator scaleElement)
    {
      if (level == targetLevel)
      {
        // Every auto-scale decorator at the target level is scaled, not just the clipped ones, and
        // its own subtree is not visited.
        if (scaleElement.IsAutoScaleMode)
        {
          if (!double.IsNaN(scaleElement.Width))
          {
            scaleElement = scaleElement.WithWidth(scaleElement.Width * scaleFactor);
          }
          if (!double.IsNaN(scaleElement.Height))
          {
            scaleElement = scaleElement.WithHeight(scaleElement.Height * scaleFactor);
          }
        }
        return scaleElement;
      }
      level++;
    }

    // Both the child and the adorner are walked at the same level.
    if (node is AdornedControl adornedControlElement)
    {
      var child = adornedControlElement.Child;
      if (child != null)
      {
        child = ComputeUpdatedTree(child, level, targetLevel, scaleFactor);
        adornedControlElement = adornedControlElement.WithChild(child);
      }
      var adorner = adornedControlElement.Adorner;
      if (adorner != null)
      {
        adorner = ComputeUpdatedTree(adorner, level, targetLevel, scaleFactor);
        adornedControlElement = adornedControlElement.WithAdorner(adorner);
      }

      return adornedControlElement;
    }

    if (node is Control controlElement)
    {
      var child = controlElement.Child;
      if (child == null)
      {
        return controlElement;
      }

      var newChild = ComputeUpdatedTree(child, level, targetLevel, scaleFactor);
      // The reference check keeps the same element when nothing below changed, so no rebuild
      // happens.
      return newChild == child ? controlElement : controlElement.WithChild(newChild);
    }

    if (node is Panel panelElement)
    {
      var children = panelElement.Children;
      if (children.Length == 0)
      {
        return panelElement;
      }

      bool changed = false;
      var newChildren = new Element[children.Length];
      for (int i = 0; i < children.Length; i++)
      {
        var child = children[i];
        var newChild = ComputeUpdatedTree(child, level, targetLevel, scaleFactor);
        if (newChild != child)
        {
          changed = true;
          newChildren[i] = newChild;
        }
        else
        {
          newChildren[i] = child;
        }
      }

      // The panel is rebuilt only if at least one child was replaced.
      return changed ? panelElement.WithChildren(newChildren) : panelElement;
    }

    // Any element that is not a decorator, root, adorned control, control or panel ends the walk,
    // because its children cannot be reached.
    throw new NotSupportedException($"Unknown element type [{node.GetType()}]. Iteration cannot continue");
  }

  protected override (Size, ImmutableArray<ArrangeResult>, object)
    ArrangeOverride(MeasureResult measureResult, Size arrangeSize)
  {
    ImmutableArray<ArrangeResult> childrenArrangeResults;
    if (Child != null)
    {
      // Arranges the element stored in the measure result, which may be the shrunken copy built
      // during measuring rather than Child itself.
      var childMeasureResult = measureResult.Children[0];
      var childResult = childMeasureResult.Element.Arrange(childMeasureResult, new Rectangle(arrangeSize));
      // The arranged size grows to the child's actual bounds when those are larger than the space
      // given.
      arrangeSize = Size.Max(arrangeSize, childResult.ActualBounds.Size);
      childrenArrangeResults = ImmutableArray.Create(childResult);
    }
    else
    {
      childrenArrangeResults = ImmutableArray<ArrangeResult>.Empty;
    }

    return (arrangeSize, childrenArrangeResults, null);
  }

  protected internal override T CreateInstance<T>(ElementNodeArgument arg)
  {
    return (T)(Element)new AutoScaleRoot(arg);
  }

  protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node)
  {
    return base.GetNodesReplacedBy(node).Add((node as Node) ?? AutoScaleRootNode);
  }

  protected override (Size, ImmutableArray<MeasureResult>, object)
    MeasureOverride(Size availableSize)
  {
    if (Child == null)
    {
      return (default, ImmutableArray<MeasureResult>.Empty, null);
    }

    // limit counts re-measures. With c_maximumTried at 6, the child is measured at most 7 times,
    // and the last result is kept even if it is still clipped.
    int limit = 0;

    MeasureResult result;
    var current = Child;

    do
    {
      result = current.Measure(availableSize);

      // Null means no decorator needs shrinking. Otherwise the rebuilt tree is measured in the
      // next pass.
      current = CalculateUpdatedChildTree(result);
      if (current == null)
      {
        break;
      }
    } while (++limit <= c_maximumTried);

    var childrenMeasureResults = ImmutableArray.Create(result);
    return (result.DesiredSize, childrenMeasureResults, null);
  }

  internal class Node : IElementNode
  {
    internal static Node Create()
    {
      return s_empty;
    }

    private Node()
    {
    }

    private static readonly Node s_empty = new Node();
  }

  /// <summary>
  /// Floor for the shrunken size in the factor, so the factor's numerator is at least 10.
  /// </summary>
  private const double c_minSize = 10d;
  private const int c_maximumTried = 6;
  private static AutoScaleRoot s_defaultInstance;
}
