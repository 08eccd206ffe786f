using System;

namespace Dratanor.Library.Serializable.Collections
{
    /// <summary>
    /// An instance of this interface will be attached/detached and types that holds a collection of items
    /// that implements this interface will automatically call the methods to let the items know that they
    /// have been attached to a collection - and which.
    /// </summary>
    public interface IIndexAware : IAttachable
    {
        /// <summary>
        /// The item's position in its owning collection, as last given by SetIndex.
        /// </summary>
        int Index { get; }
        void SetIndex(int index);
    }
}
