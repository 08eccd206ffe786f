/*
 * Builds a "box" element whose attributes are a custom id followed by a box style, and whose
 * children are the box children passed to Create, kept in the order given.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;
using System.Collections.Generic;

namespace Dratanor.Office.Extensibility.Elements
{
    public class BoxElement : ElementChildrenContainer<IBoxChild>, IBoxChild, IElement, IChild, IGroupChild
    {
        /// <summary>
        /// With no children passed, the params array is empty and the box starts with Count 0.
        /// </summary>
        public static BoxElement Create(string id, BoxStyle boxStyle, params IBoxChild[] children)
            => new BoxElement(children, IdAttribute.Custom(id), new BoxStyleAttribute(boxStyle));

        private BoxElement(IEnumerable<IBoxChild> children, IdAttribute id, BoxStyleAttribute boxStyle)
            : base("box",
                new IAttribute[] {
                    id,
                    boxStyle
                }, children)
        {

        }
    }
}
