/*
 * Builds a separator that carries only a custom id and can be placed in a box or a group.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;

namespace Dratanor.Office.Extensibility.Elements
{
    public class SeparatorElement : ElementBase, IBoxChild, IGroupChild
    {
        public static SeparatorElement Create(string id)
        {
            return new SeparatorElement(IdAttribute.Custom(id));
        }

        private SeparatorElement(IdAttribute id) : base("separator", new IAttribute[] { id })
        {
        }
    }
}
