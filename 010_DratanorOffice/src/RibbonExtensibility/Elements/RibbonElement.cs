/*
 * Serves as the base for elements that carry a tag name and a sequence of attributes, both of
 * which must be non-null.
 */
using System;
using System.Collections.Generic;
using Dratanor.Foundation;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;

namespace Dratanor.Office.Extensibility.Elements
{
    public abstract class RibbonElement : IRibbonElement
    {
        public RibbonElement(string tag, IEnumerable<RibbonAttribute> attributes)
        {
            // The attributes are checked before the tag, so when both are null the exception names
            // attributes.
            if (attributes == null)
            {
                throw new ArgumentNullException(nameof(attributes));
            }

            this.Tag = tag ?? throw new ArgumentNullException(nameof(tag));
            // Null entries inside the sequence are accepted, and factories pass null for omitted
            // optional attributes; the sequence goes through ExceptNulls before being stored.
            this.Attributes = attributes.ExceptNulls();
        }

        public IEnumerable<RibbonAttribute> Attributes { get; }

        public string Tag { get; }
    }
}
