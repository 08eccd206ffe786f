/*
 * Event data pairing the element before a change with the element after it. Both are held in
 * readonly fields and exposed through read-only properties.
 */
using System;

using Dratanor.Elements;

namespace Dratanor.Oak.Core.EventArguments
{
    public class ElementChangedEventArgs : EventArgs
    {
        private readonly Element _newElement;
        private readonly Element _oldElement;

        /// <summary>
        /// Both elements are required; a null for either throws ArgumentNullException naming that
        /// argument.
        /// </summary>
        public ElementChangedEventArgs(Element oldElement, Element newElement)
        {
            _oldElement = oldElement ?? throw new ArgumentNullException(nameof(oldElement));
            _newElement = newElement ?? throw new ArgumentNullException(nameof(newElement));
        }

        public Element NewElement
        {
            get { return _newElement; }
        }

        public Element OldElement
        {
            get { return _oldElement; }
        }
    }
}
