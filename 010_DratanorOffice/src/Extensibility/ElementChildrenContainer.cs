/*
 * Gives an element a tag and attributes through ElementBase, plus an ordered, growable list of
 * typed children. The children can be counted, enumerated, added to and removed from. The children
 * passed in are copied into the list in order at construction. Later Add and RemoveChild calls
 * change that list, and enumeration walks it in insertion order.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;
using Dratanor.Office.Extensibility.Interfaces;
using System;
using System.Collections.Generic;

namespace Dratanor.Office.Extensibility
{
    public class ElementChildrenContainer<TChild> : ElementBase, IChildContainer<TChild>, IEnumerable<TChild>, System.Collections.IEnumerable where TChild : class, IChild
    {
        // Fields
        private List<TChild> _children;
        public int Count => _children.Count;

        // Methods
        public ElementChildrenContainer(string tag, IEnumerable<IAttribute> attributes, IEnumerable<TChild> children)
            : base(tag, attributes)
        {
            // A null sequence is refused, but an empty one is accepted and gives Count 0.
            if (children == null) { throw new ArgumentNullException(nameof(children)); }
            _children = new List<TChild>();
            _children.AddRange(children);
        }

        private void AddChild(TChild child)
        {
            if (child == null) { throw new ArgumentNullException(nameof(child)); }
            _children.Add(child);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        public void Add(TChild child) => AddChild(child);
        public IEnumerator<TChild> GetEnumerator() => _children.GetEnumerator();

        public bool RemoveChild(TChild child)
        {
            if (child == null) { throw new ArgumentNullException(nameof(child)); }
            return _children.Remove(child);
        }
    }
}
