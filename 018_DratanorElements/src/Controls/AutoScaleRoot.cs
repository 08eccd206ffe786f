/*
 * Measures its child and, when an auto-scale decorator below it is clipped, shrinks that
 * decorator's explicit Width and Height and measures again. AnalyseMeasureNode walks the measure
 * results and counts decorator depth. It reports the shallowest clipped level and the smallest
 * factor at that level. ComputeUpdatedTree then rebuilds the element tree, scaling decorators at
 * that depth and reusing unchanged subtrees. A nested AutoScaleRoot stops both walks.
 */
using Dratanor.Elements.Results;
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Library.Geometry;
using Dratanor.Library.Serializable;
using System;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Elements.Controls

{
public class AutoScaleRoot : Control

{
private static readonly AutoScaleRoot s_defaultInstance;

static AutoScaleRoot()

{
DefaultStack = Control.DefaultStack.Add(Node.Create());
s_defaultInstance = new AutoScaleRoot(DefaultStack);
}
internal AutoScaleRoot(ElementNodeArgument arg)
: base(GetBaseArgument(arg))

{
AutoScaleRootNode = arg.GetNode<Node>();
}

internal Node AutoScaleRootNode { get; }

internal static ElementNodeArgument DefaultStack { get; }

/// <param name="level">Measures the depth of the element in relevance to the
/// hierarchy of AutoScaleDecorators. Each AutoScaleDecorator element increments this number by 1.
/// </param>
/// <returns>
/// if level is _> 0_, then the node came from an AutoScaleDecorator with AutoSizeMode
/// equal to true. 
/// </returns>
private (bool IsValid, int Level, double scaleFactor) AnalyseMeasureNode(MeasureResult node, int level)

{
// A nested root counts as fitting, so its subtree is left to that root, and -1 means no level was
// found.
if (node == null || node.Element is AutoScaleRoot) return (true, -1, 1.0);
if (node.Element is AutoScaleDecorator autoScaler)

{
double result = 1.0;
if (autoScaler.IsAutoScaleMode && node.IsClipped)

{
if (!double.IsNaN(autoScaler.Width))

{
double totalMargins = node.Element.Margin.Left + node.Element.Margin.Right;
// Available width inside the margins over the wanted width. For example, desired 110, margins 5+5
// and unclipped 200 give 100/200 = 0.5, and Math.Min keeps the tighter axis.
result = Math.Min(result, (node.DesiredSize.Width - totalMargins) / node.UnclippedDesiredSize.Width);
}
if (!double.IsNaN(autoScaler.Height))

{
double totalMargins = node.Element.Margin.Top + node.Element.Margin.Bottom;
result = Math.Min(result, (node.DesiredSize.Height - totalMargins) / node.UnclippedDesiredSize.Height);
}
if (result < 1.0)

{
// A clipped decorator reports its own level without visiting its children, and a factor of 1.0 or
// more counts as fitting.
return (false, level, result);
}
}
// Children of any decorator, auto-scaling or not, sit one level deeper.
level++;
}
int childLevel = -1;
double childScaleFactor = 1.0;
bool childTreeValid = true;
foreach (var child in node.Children)

{
var childIterationResult = AnalyseMeasureNode(child, level);
if (!childIterationResult.IsValid)

{
childTreeValid = false;
// The shallowest invalid level replaces deeper results, and an equal level keeps the smallest
// factor.
if (childLevel == -1 || childIterationResult.Level < childLevel)

{
childLevel = childIterationResult.Level;
childScaleFactor = childIterationResult.scaleFactor;
}
else if (childIterationResult.Level == childLevel)

{
childScaleFactor = Math.Min(childScaleFactor, childIterationResult.scaleFactor);
}
}
}
return (childTreeValid, childLevel, childScaleFactor);
}
private Element CalculateUpdatedChildTree(MeasureResult source)

{
var sourceAnalysis = AnalyseMeasureNode(source, 0);
if (sourceAnalysis.IsValid)

{
// Null tells MeasureOverride that no further pass is needed.
return null;
}
return ComputeUpdatedTree(source.Element, 0, sourceAnalysis.Level, sourceAnalysis.scaleFactor);
}

private Element ComputeUpdatedTree(Element node, int level, int targetLevel, double scaleFactor)

{
if (level > targetLevel || node is AutoScaleRoot || node == null) return node;
if (node is AutoScaleDecorator autoScaler)

{
// Every auto-scale decorator at the target level gets the same factor, even one that was not
// clipped, and NaN dimensions stay unset. Its children are not visited.
if (level == targetLevel)

{
if (autoScaler.IsAutoScaleMode)

{
if (!double.IsNaN(autoScaler.Width))

autoScaler = autoScaler.WithWidth(autoScaler.Width * scaleFactor);
if (!double.IsNaN(autoScaler.Height))

autoScaler = autoScaler.WithHeight(autoScaler.Height * scaleFactor);
}
return autoScaler;
}
level++;
}
if (node is Control control)

{
Maybe<Element> child = control.Child;
if (!child.HasValue) return control;
Element updatedChild = ComputeUpdatedTree(child.Value, level, targetLevel, scaleFactor);
// Reference equality means nothing changed, so ancestors are not rebuilt either.
if (updatedChild == child.Value) return control;
return control.WithChild(updatedChild);
}
else if (node is Panel panel)

{
var children = panel.Children;
if (children.Length == 0) return panel;
bool childChanged = false;
var updatedChildren = new Element[children.Length];
for (int i = 0; i < children.Length; i++)

{
var child = children[i];
var updatedChild = ComputeUpdatedTree(child, level, targetLevel, scaleFactor);
if (updatedChild == child)

{
updatedChildren[i] = child;
}
else

{
childChanged = true;
updatedChildren[i] = updatedChild;
}
}
if (childChanged)

{
return panel.WithChildren(updatedChildren);
}
return panel;
}
else
{
// Only Control and Panel are walked, and any other element type stops the update.
throw new NotSupportedException($"Unknown element type [{node.GetType()}]. Iteration cannot continue");
}
}

protected internal override T CreateInstance<T>(ElementNodeArgument arg)

{
return new AutoScaleRoot(arg) as T;
}

public static AutoScaleRoot Create()

{
return s_defaultInstance;
}
protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node)

{
var result = base.GetNodesReplacedBy(node);
return result.Add(node as AutoScaleRoot.Node ?? AutoScaleRootNode);
}
protected override (Size, ImmutableArray<MeasureResult>, object) MeasureOverride(Size availableSize)

{
if (Child is null) return (default(Size), ImmutableArray<MeasureResult>.Empty, null);
int i = 0;
MeasureResult measureResult;
var child = Child;
// Runs at most seven measurements, i from 0 to 6, and an early break means the last result needed
// no scaling.
do

{
measureResult = child.Measure(availableSize);
child = CalculateUpdatedChildTree(measureResult);
if (child == null)

{
break;
}
} while (++i <= 6); // This is just here to stop infinite loop. There should never be 6 unfullfilled resizes
// The final measurement is reported whether or not its tree still needed scaling.
var immChildren = ImmutableArray.Create(measureResult);
return (measureResult.DesiredSize, immChildren, null);
}

internal class Node : IElementNode

{
private Node()
{ }
private static readonly Node s_empty = new Node();
internal static Node Create()

{
return s_empty;
}
}
}
}
