/*
 * Holds an element's tag and its attributes, added in the order given, and looks an attribute up
 * by its AttributeID.
 */
using System;
using System.Collections.Generic;

namespace Dratanor.Office.Extensibility.Elements
{
    public class ElementBase : Interfaces.IElement
    {
        public Attributes.IAttribute Attribute(Dratanor.Office.Primitives.AttributeID id)
        {
            return _attributes.Find(kvp => kvp.Key == id).Value;
        }

        public IEnumerable<Attributes.IAttribute> Attributes { get { return _attributes.Values; } }

        public string Tag { get; }

        protected ElementBase(string tag, IEnumerable<Attributes.IAttribute> attributes)
        {
            Tag = tag;
            foreach (Attributes.IAttribute attribute in attributes)
                _attributes.Add(attribute);
        }

        /// <summary>
        /// The field initializer runs before the constructor body, so the collection exists when
        /// the constructor adds to it, even though it is declared last.
        /// </summary>
        private readonly AttributeCollection _attributes = new AttributeCollection();
    }
}
