/*
 * Immutable singly linked stack of element nodes. Add pushes by returning a new argument whose
 * base is the current one, BaseArgument gives the stack below, and GetNode reads and type-checks
 * the top node. From(node) puts one node onto an empty sentinel.
 */
using System;

namespace Dratanor.Elements;

public class ElementNodeArgument
{
    private readonly ElementNodeArgument _baseArgument;

    private readonly IElementNode _node;

    private ElementNodeArgument(IElementNode node, ElementNodeArgument baseStack)
    {
        _node = node;
        _baseArgument = baseStack;
    }

    public static ElementNodeArgument Empty
    {
        // Each access allocates a new sentinel with no node and no base.
        get { return new ElementNodeArgument(null, null); }
    }

    public ElementNodeArgument BaseArgument
    {
        get { return _baseArgument; }
    }

    public ElementNodeArgument Add(IElementNode node)
    {
        return new ElementNodeArgument(node, this);
    }

    public T GetNode<T>()
        where T : class, IElementNode
    {
        // Reached only for an empty sentinel.
        if (_node == null)
        {
            throw new InvalidOperationException("This stack is empty");
        }

        if (_node is T casted)
        {
            return casted;
        }

        throw new InvalidOperationException("The node is of the wrong type");
    }

    public static ElementNodeArgument From(IElementNode node)
    {
        return new ElementNodeArgument(node, Empty);
    }
}
