/*
 * Writes the opening and closing XML tags of a single element into a StringBuilder. RenderTagStart
 * writes the tag and each attribute as name="value", then either leaves the start tag open for
 * children or self-closes it; RenderTagEnd writes a closing tag only in the first case. Callers
 * render the start tag, then any children, then the end tag.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;
using System;
using System.Linq;
using System.Text;

namespace Dratanor.Office.Extensibility.Renderers
{
    public class ElementRenderer
    {
        private readonly IElement _element;

        public ElementRenderer(IElement element)
        {
            _element = element ?? throw new ArgumentNullException(nameof(element));
        }

        public void RenderTagEnd(StringBuilder builder)
        {
            // This uses the same test as RenderTagStart; if the two differed, a self-closed tag
            // would gain a stray closing tag, or an open tag would never be closed.
            if (_element is IChildContainer<IChild> container && container.Count > 0)
            {
                builder.Append("</" + _element.Tag + ">");
            }
        }

        public void RenderTagStart(StringBuilder builder)
        {
            builder.Append("<");
            builder.Append(_element.Tag);

            foreach (IAttribute attribute in _element.Attributes)
            {
                // Each value is appended as given between double quotes, for example
                // enabled="true".
                builder.Append(" " + attribute.Name + "=\"" + attribute.Value + "\"");
            }

            // An element counts as having children only when it is an IChildContainer<IChild> with
            // a Count above zero, so an empty container self-closes like a leaf, as in <tag />.
            if (_element is IChildContainer<IChild> container && container.Count > 0)
            {
                builder.Append(">");
            }
            else
            {
                builder.Append(" />");
            }
        }
    }
}
