/*
 * Builds a separator element that carries only an id; the constructor is private, so it must be
 * created through Create.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;

namespace Dratanor.Office.Extensibility.Elements
{
    public class SeparatorElement : RibbonElement, IBoxChild, IGroupChild
    {
        private SeparatorElement(IdAttribute id)
            : base("separator", new RibbonAttribute[] { id })
        {
        }

        /// <summary>
        /// The id becomes a plain property value.
        /// </summary>
        public static SeparatorElement Create(string id)
            => new SeparatorElement(new IdAttribute(new Property(id)));
    }
}
