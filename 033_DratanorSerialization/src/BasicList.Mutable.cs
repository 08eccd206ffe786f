/*
 * Forwards indexed read and write, clearing, and removal of the last item to the base list's Head.
 */
namespace Dratanor.Serialization;

internal sealed class MutableList : BasicList
{
    public object this[int index]
    {
        get => Head[index];
        set => Head[index] = value;
    }

    public void Clear() => Head.Clear();
    public void RemoveLast() => Head.RemoveLastWithMutate();
}
