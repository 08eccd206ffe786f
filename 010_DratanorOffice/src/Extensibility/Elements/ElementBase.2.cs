/*
 * Holds the tag name and attribute sequence that the element classes share; both are fixed at
 * construction and a null for either throws.
 */
using Dratanor.Foundation;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;
using System;
using System.Collections.Generic;

namespace Dratanor.Office.Extensibility.Elements
{
    public abstract class ElementBase : IElement
    {
        public ElementBase(string tag, IEnumerable<IAttribute> attributes)
        {
            if (attributes == null)
            {
                throw new ArgumentNullException(nameof(attributes));
            }

            Tag = tag ?? throw new ArgumentNullException(nameof(tag));
            // Subclasses pass null for each attribute they leave unset, and the sequence goes
            // through ExceptNulls before it is stored.
            Attributes = attributes.ExceptNulls();
        }

        public IEnumerable<IAttribute> Attributes { get; }
        public string Tag { get; }
    }
}
