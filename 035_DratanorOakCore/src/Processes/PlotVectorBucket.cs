/*
 * Collects the categories of one plot vector for a given dimension index and keeps them sorted by
 * ascending category index. Add places each category at its sorted position and throws when an
 * equal index is already present. Attributes can be set at most once. The z-order only ever rises
 * to the largest value passed in.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Oak.Core.PlotRendering;

namespace Dratanor.Oak.Core.Processes
{
    internal sealed class PlotVectorBucket
    {
        private readonly LinkedList<Category> _categoryBuckets = new LinkedList<Category>();
        private Maybe<ImmutableDictionary<string, object>> _attributes;
        /// <summary>
        /// Starts at zero and only grows, so SetZOrder with a negative value, such as Math.Max(-3,
        /// 0), leaves it at 0.
        /// </summary>
        private int _zOrder;

        public PlotVectorBucket(int dimensionIndex)
        {
            DimensionIndex = dimensionIndex;
        }

        public Maybe<ImmutableDictionary<string, object>> Attributes => _attributes;

        public IEnumerable<Category> Categories => _categoryBuckets;

        public int Count => _categoryBuckets.Count;

        public int DimensionIndex { get; }


        public int ZOrder => _zOrder;

        /// <summary>
        /// Walks from the head to the first larger index. For example, with indexes 1, 3 and 5,
        /// adding 4 lands before 5, and adding 6 reaches the end and is appended. Because the list
        /// stays ascending, any equal index is met before the first larger one, so the duplicate
        /// check misses none.
        /// </summary>
        private void InsertAtSortedPosition(Category category)
        {
            var current = _categoryBuckets.First;

            bool IsUnsortedInsert()
            {
                while (current != null)
                {
                    ThrowIfMatchingIndex(current.Value, category);

                    if (current.Value.Index > category.Index)
                    {
                        _categoryBuckets.AddBefore(current, category);
                        return false;
                    }

                    current = current.Next;
                }

                return true;
            }

            // An empty list skips the walk and takes the category as its only node.
            if (current == null)
            {
                _categoryBuckets.AddFirst(category);
                return;
            }

            var unsorted = IsUnsortedInsert();

            // No larger index was found, so the category belongs at the end.
            if (unsorted)
                _categoryBuckets.AddLast(category);
        }

        private void ThrowIfMatchingIndex(Category existing, Category @new)
        {
            if (existing.Index == @new.Index)
                throw new InvalidOperationException(
                    "Cannot insert a category with the same index as a previous category");
        }


        public void Add(Category category)
        {
            if (category == null) throw new ArgumentNullException(nameof(category));

            InsertAtSortedPosition(category);
        }


        internal void SetAttributes(ImmutableDictionary<string, object> attributes)
        {
            // A second call throws even if it passes the same dictionary.
            if (_attributes.HasValue)
                throw new InvalidOperationException("Attributes already set");

            _attributes = attributes ?? throw new ArgumentNullException(nameof(attributes));
        }

        internal void SetZOrder(int zOrder)
        {
            _zOrder = Math.Max(zOrder, _zOrder);
        }
    }
}
