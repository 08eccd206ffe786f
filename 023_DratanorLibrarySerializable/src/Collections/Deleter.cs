using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Library.Collections.Mutation;

namespace Dratanor.Library.Serializable.Collections
{
    /// <summary>
    /// Decides whether items of an ActionCollection may be deleted and asks them to delete
    /// themselves.
    /// </summary>
    public class Deleter<TItem>
        where TItem : class
    {
        private readonly ActionCollection<TItem> _collectionUnderManagement;


        public Deleter(ActionCollection<TItem> collection)
        {
            if (collection == null)
                throw new ArgumentNullException(nameof(collection));
            
            _collectionUnderManagement = collection;
        }

        /// <summary>
        /// This call <see cref="CanItemBeDeleted(TItem)"/> on all the <paramref name="items"/>. If any of them returns false,
        /// this method will return false.
        /// </summary>
        /// <param name="items">A group of items to test.</param>
        /// <returns>Returns true if and only if CanItemBeDeleted returns true for all items.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="items"/> is null.</exception>
        public bool CanDelete(IEnumerable<TItem> items)
        {
            if (items == null)
                throw new ArgumentNullException(nameof(items));

            // Counts the items seen, so an empty sequence gives false rather than the true that
            // All returns on empty input.
            var length = 0;

            return items.All(item =>
            {
                length++;
                
                // All stops at the first false, so the count is only complete when every item
                // passes.
                if (this.CanItemBeDeleted(item) == false)
                    return false;

                return true;
            }) && length > 0;

            
        }
        
        /// <summary>
        /// This is the policy method that takes an item and decides whether it should be possible to delete. The following implementation
        /// will, by default return true if:
        ///
        /// - The item is in <see cref="_collectionUnderManagement"/>
        /// - The item implements <see cref="IDeletable"/>.
        /// </summary>
        /// <param name="item">The item to test</param>
        protected virtual bool CanItemBeDeleted(TItem item)
        {
            // IndexOf is -1 for an item not in the managed collection.
            if (this._collectionUnderManagement.IndexOf(item) == -1)
                return false;

            if (item is IDeletable == false)
                return false;

            return true;
        }
        
        /// <summary>
        /// Iterate through the <paramref name="items"/> that implements <see cref="IDeletable"/> (from the proper collection)
        /// and calls <see cref="IDeletable.Delete"/> to make the item tell anyone who's interested (normally that means
        /// the <see cref="_collectionUnderManagement"/> that removes the item, but we're not making any assumptions about
        /// that) that it should be deleted.
        ///
        /// This method will not re-test the items, so make sure to run <see cref="CanDelete"/> on the items beforehand, and
        /// call the method only if the test returned true.
        /// </summary>
        public void Delete(IEnumerable<TItem> items)
        {
            // Items that are not IDeletable are skipped silently; removal from the collection
            // happens through their Deleted event.
            foreach (var item in items.OfType<IDeletable>())
            {
                
                item.Delete();
            }
            
        }
    }
}
