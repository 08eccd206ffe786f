/*
 * Builds a "buttonGroup" element carrying only a custom id, whose button-group children can be
 * given up front or added later through Add.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;
using System.Collections.Generic;

namespace Dratanor.Office.Extensibility.Elements
{
    public class ButtonGroupElement : ElementChildrenContainer<IButtonGroupChild>, IBoxChild, IElement, IChild, IGroupChild
    {
        /// <summary>
        /// Starts with an empty list, so the group has Count 0 until children are added.
        /// </summary>
        public static ButtonGroupElement Create(string id) => Create(id, new List<IButtonGroupChild>());

        public static ButtonGroupElement Create(string id, IEnumerable<IButtonGroupChild> children)
            => new ButtonGroupElement(IdAttribute.Custom(id), children);

        // Methods
        private ButtonGroupElement(IdAttribute id, IEnumerable<IButtonGroupChild> children)
            : base("buttonGroup", new IAttribute[] { id }, children)
        {
        }
    }
}
