/*
 * Wraps content in a control carrying one flag, whether the content may be shrunk to fit, which an
 * enclosing AutoScaleRoot reads while measuring. The flag lives in an immutable Node with exactly
 * two instances. The control is cached as one shared instance per flag value, so Create returns
 * shared objects, and WithAutoSizeMode passes a shared Node to WithNode.
 */
using Dratanor.Library;

namespace Dratanor.Elements.Controls

{
public class AutoScaleDecorator : Control

{
static private readonly AutoScaleDecorator s_falseInstance;
static private readonly AutoScaleDecorator s_trueInstance;

static AutoScaleDecorator()

{
s_falseInstance = new AutoScaleDecorator(DefaultStack.Add(Node.Create(false)));
s_trueInstance = new AutoScaleDecorator(DefaultStack.Add(Node.Create(true)));
}
internal AutoScaleDecorator(ElementNodeArgument arg)
:base(GetBaseArgument(arg))

{
AutoScaleDecoratorNode = arg.GetNode<Node>();
}
internal Node AutoScaleDecoratorNode { get; }

/// <summary>
/// When IsAutoSizeMode is true, and the element is Clipped, then AutoSizeRoot will be invoked
/// </summary>
public bool IsAutoScaleMode => AutoScaleDecoratorNode.IsAutoScaleMode;
protected internal override T CreateInstance<T>(ElementNodeArgument arg)

{
return new AutoScaleDecorator(arg) as T;
}

public static AutoScaleDecorator Create(bool isAutoScaleMode)

{
if (isAutoScaleMode == false)

{
return s_falseInstance;
}
return s_trueInstance;
}

protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node)

{
var result = base.GetNodesReplacedBy(node);
// A replacement that is not a Node keeps the current Node, so the flag survives changes to other
// nodes.
return result.Add(node as Node ?? AutoScaleDecoratorNode);
}

/// <summary>
/// Only two Node objects exist, and Create() without an argument yields the true one.
/// </summary>
internal class Node : IElementNode

{
private static readonly Node s_false = new Node(false);
private static readonly Node s_true = new Node(true);

private Node(bool isAutoScaleMode)

{
IsAutoScaleMode = isAutoScaleMode;
}
internal bool IsAutoScaleMode { get; }

internal static Node Create()

{
return s_true;
}

internal static Node Create(bool isAutoScaleMode)

{
if (isAutoScaleMode == false)

{
return s_false;
}
return s_true;
}

internal Node WithAutoScaleMode(bool isAutoScaleMode)

{
return Create(isAutoScaleMode);
}
}
}
}
