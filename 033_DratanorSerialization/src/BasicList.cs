using System.Collections;

namespace Dratanor.Serialization;

/// <summary>
/// A list of objects that finds items by reference; writers keep their recursion stack in it.
/// </summary>
internal class BasicList : IEnumerable
{
    protected Node Head { get; } = new();

    public int Count => Head.Count;

    public void Add(object value) => Head.Add(value);

    public int IndexOfReference(object instance) => Head.FindIndex(item => ReferenceEquals(item, instance));

    public IEnumerator GetEnumerator() => Head.GetEnumerator();

    public void CopyTo(Array array, int offset) => ((ICollection)Head).CopyTo(array, offset);

    protected sealed class Node : List<object>
    {
        public void RemoveLastWithMutate() => RemoveAt(Count - 1);
    }
}
