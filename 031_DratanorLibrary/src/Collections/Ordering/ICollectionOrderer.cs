using System.Collections;
using System.Collections.Generic;

namespace Dratanor.Library.Collections.Ordering;

/// <summary>
/// Non-generic form of the layer-stack orderer, for callers that only have an untyped IEnumerable
/// of items.
/// </summary>
public interface ICollectionOrderer
{
    /// <summary>
    /// Number of elements currently in the collection.
    /// </summary>
    int Count { get; }

    /// <summary>
    /// Move items forward one index in the layer stack.
    /// </summary>
    void BringForward(IEnumerable items);

    /// <summary>
    /// Bring items to the front of the layer stack.
    /// </summary>
    void BringToFront(IEnumerable items);

    /// <summary>
    /// Returns true if all items can be brought forward one index in the layer stack; otherwise, false.
    /// </summary>
    bool CanBringForward(IEnumerable items);

    /// <summary>
    /// Returns true if all items can be brought to the front of the layer stack; otherwise, false.
    /// </summary>
    bool CanBringToFront(IEnumerable items);

    /// <summary>
    /// Returns true if items can be moved to the given index; otherwise, false.
    /// </summary>
    bool CanMove(IEnumerable items, int index);

    /// <summary>
    /// Returns true if all items can be send backward one index in the layer stack; otherwise, false.
    /// </summary>
    bool CanSendBackward(IEnumerable items);

    /// <summary>
    /// Returns true if all items can be send to the back of the layer stack; otherwise, false.
    /// </summary>
    bool CanSendToBack(IEnumerable items);

    /// <summary>
    /// Moves items to the given index.
    /// </summary>
    void Move(IEnumerable items, int index);

    /// <summary>
    /// Send items backward one index in the layer stack.
    /// </summary>
    void SendBackward(IEnumerable items);

    /// <summary>
    /// Send items to the back of the layer stack.
    /// </summary>
    void SendToBack(IEnumerable items);
}

/// <summary>
/// Provides ordering operations for a collection of items in a layer stack.
/// </summary>
/// <typeparam name="TItem">Item type.</typeparam>
public interface ICollectionOrderer<in TItem> : ICollectionOrderer
{
    /// <summary>
    /// Move items forward one index in the layer stack.
    /// </summary>
    void BringForward(IEnumerable<TItem> items);

    /// <summary>
    /// Bring items to the front of the layer stack.
    /// </summary>
    void BringToFront(IEnumerable<TItem> items);

    /// <summary>
    /// Returns true if all items can be brought forward one index in the layer stack; otherwise, false.
    /// </summary>
    bool CanBringForward(IEnumerable<TItem> items);

    /// <summary>
    /// Returns true if all items can be brought to the front of the layer stack; otherwise, false.
    /// </summary>
    bool CanBringToFront(IEnumerable<TItem> items);

    /// <summary>
    /// Returns true if items can be moved to the given index; otherwise, false.
    /// </summary>
    bool CanMove(IEnumerable<TItem> items, int index);

    /// <summary>
    /// Returns true if all items can be send backward one index in the layer stack; otherwise, false.
    /// </summary>
    bool CanSendBackward(IEnumerable<TItem> items);

    /// <summary>
    /// Returns true if all items can be send to the back of the layer stack; otherwise, false.
    /// </summary>
    bool CanSendToBack(IEnumerable<TItem> items);

    /// <summary>
    /// Moves items to the given index.
    /// </summary>
    void Move(IEnumerable<TItem> items, int index);

    /// <summary>
    /// Send items backward one index in the layer stack.
    /// </summary>
    void SendBackward(IEnumerable<TItem> items);

    /// <summary>
    /// Send items to the back of the layer stack.
    /// </summary>
    void SendToBack(IEnumerable<TItem> items);
}
