/*
 * Reorders groups of items inside one IRichCollection, where index 0 is the back and the last
 * position is the front. Move, BringForward and SendBackward pair each item with its current index
 * through MakeList and hand the list, highest index first, to MoveList, which clamps the target
 * and moves items one by one. BringToFront and SendToBack instead call the collection's own
 * single-item methods in an order that keeps the group's relative order. Each action first checks
 * its Can method and throws InvalidOperationException when that returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Library.Collections.Ordering;

namespace Dratanor.Library.Serializable.Collections.Ordering
{
    /// <summary>
    /// A RichOrderer is a <see cref="CollectionOrderer{TItem}"/> that has the specific responsibility to reorder a specified
    /// <see cref="IRichCollection{TItem}"/>. 
    /// </summary>
    /// <typeparam name="TItem">The type of the IRichCollection that this orderer will reorder.</typeparam>
    public class RichOrderer<TItem> : CollectionOrderer<TItem>
    {
        #region Constructor and Properties
        public RichOrderer(IRichCollection<TItem> collectionUnderManagement)
        {
            _collectionUnderManagement = collectionUnderManagement ?? throw new ArgumentNullException(nameof(collectionUnderManagement));
        }

        private readonly IRichCollection<TItem> _collectionUnderManagement;

        public IRichCollection<TItem> CollectionUnderManagement => this._collectionUnderManagement;

        public override int Count => _collectionUnderManagement.Count;

        #endregion


        /// <summary>
        /// Sorting by descending index lets MoveList handle higher items first, so moving them does
        /// not shift the lower items' recorded positions when the target is above them.
        /// </summary>
        private List<ItemWithIndex> MakeList(IEnumerable<TItem> items)
        {
            return items.Select(i => new ItemWithIndex(i, CollectionUnderManagement.IndexOf(i)))
                .OrderByDescending(i => i.Index).ToList();
        }


        private void MoveList(IEnumerable<ItemWithIndex> list, int index)
        {
            if (index < 0)
                index = 0;

            // Clamped to Count because callers may pass one past the end, e.g.
            // BringForward on the last index passes Count + 1.
            if (index > this.CollectionUnderManagement.Count)
                index = this.CollectionUnderManagement.Count;

            
            // Example with [A,B,C,D,E], moving {B,D} to 5: D (3) goes to 4, giving [A,B,C,E,D],
            // and index becomes 4; B (1) goes to 3, giving [A,C,E,B,D]. The decrements account for
            // each item taken out from below the target.
            foreach (var i in list)
            {
                var insertIndex = index;
                if (index > i.Index)
                {
                    insertIndex--;
                }

                CollectionUnderManagement.Move(i.Item, insertIndex);

                if (i.Index < index)
                    index--;
            }
        }

        public override void BringForward(IEnumerable<TItem> items)
        {
            if (this.CanBringForward(items) == false)
                throw new InvalidOperationException();

            var list = MakeList(items);
            // One past the old slot of the highest item, which MoveList turns into one step up: C
            // at 2 in [A,B,C,D,E] gets 4, is moved to 3, giving [A,B,D,C,E].
            var index = list[0].Index + 2;
            MoveList(list, index);
        }

        public override void BringToFront(IEnumerable<TItem> items)
        {
            if (this.CanBringToFront(items) == false)
                throw new InvalidOperationException();

            
            // Lowest index first, so each item lands in front of those already moved and the group
            // keeps its order.
            foreach (var i in items.OrderBy(i => this.CollectionUnderManagement.IndexOf(i)).ToList())
                CollectionUnderManagement.BringToFront(i);
        }

        public override bool CanBringForward(IEnumerable<TItem> items)
        {
            // False only when the items' sorted indices are exactly the last n positions, meaning
            // the group already sits at the front.
            return GetRange(items).SequenceEqual(Enumerable.Range(CollectionUnderManagement.Count - items.Count(),
                items.Count())) == false;
        }

        public override bool CanBringToFront(IEnumerable<TItem> items)
        {
            return CanBringForward(items);
        }

        public override bool CanMove(IEnumerable<TItem> items, int index)
        {
            // Only the target is checked; Count is allowed and means the end, and the items
            // themselves are not inspected.
            return index >= 0 && index <= CollectionUnderManagement.Count;
        }

        public override bool CanSendBackward(IEnumerable<TItem> items)
        {
            // False only when the items already occupy positions 0 to n-1.
            return GetRange(items).SequenceEqual(Enumerable.Range(0, items.Count())) == false;
        }

        public override bool CanSendToBack(IEnumerable<TItem> items)
        {
            return CanSendBackward(items);
        }

        protected int[] GetRange(IEnumerable<TItem> items)
        {
            return items.Select(i => this.CollectionUnderManagement.IndexOf(i)).OrderBy(i => i).ToArray();
        }

        public override void Move(IEnumerable<TItem> items, int index)
        {
            if (this.CanMove(items, index) == false)
                throw new InvalidOperationException();

            var list = MakeList(items);
            MoveList(list, index);
        }

        public override void SendBackward(IEnumerable<TItem> items)
        {
            if (this.CanSendBackward(items) == false)
                throw new InvalidOperationException();

            var list = MakeList(items);
            // With the list sorted descending, Last() is the lowest item, so the target is one
            // below it: C at 2 goes to 1.
            var index = list.Last().Index - 1;
            MoveList(list, index);
        }

        public override void SendToBack(IEnumerable<TItem> items)
        {
            if (this.CanSendToBack(items) == false)
                throw new InvalidOperationException();

            // Highest index first, so the lowest item is sent last and ends up at position 0,
            // preserving the group's order.
            foreach (var i in items.OrderByDescending(i => this.CollectionUnderManagement.IndexOf(i)).ToList())
            {
                CollectionUnderManagement.SendToBack(i);
            }
        }

        #region Private helpers

        private struct ItemWithIndex
        {
            public ItemWithIndex(TItem item, int index)
            {
                this.Item = item;
                this.Index = index;
            }
            public int Index { get; }

            public TItem Item { get; }
        }
        #endregion
        
    }
}
