/*
 * Extends the basic tag-and-attributes element with an ordered sequence of children of type T. The
 * two-argument constructor starts the element with an empty child sequence.
 */
using System.Collections.Generic;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;

namespace Dratanor.Office.Extensibility.Elements
{
    public class ElementChildrenContainer<T> : RibbonElement, IChildContainer<T>
        where T : IRibbonElement
    {
        public ElementChildrenContainer(string tag, IEnumerable<RibbonAttribute> attributes)
            : this(tag, attributes, Enumerable.Empty<T>())
        {
        }

        public ElementChildrenContainer(string tag, IEnumerable<RibbonAttribute> attributes, IEnumerable<T> children)
            : base(tag, attributes)
        {
            // The children pass through ExceptNulls, the same helper RibbonElement applies to
            // attributes, and Children exposes its result.
            this.Children = children.ExceptNulls();
        }

        public IEnumerable<T> Children { get; }
    }
}
