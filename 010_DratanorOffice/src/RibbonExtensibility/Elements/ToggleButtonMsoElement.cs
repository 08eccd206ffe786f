/*
 * Builds a toggleButton element for a built-in control, with its id given through BuiltinProperty
 * so the id name takes the Mso suffix. Each of the three Create overloads pairs with one private
 * constructor: id and size; id, size and showLabel; or id, label and size.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;

namespace Dratanor.Office.Extensibility.Elements
{
    public class ToggleButtonMsoElement : ElementBase, IBoxChild, IGroupChild
    {
        private ToggleButtonMsoElement(IdAttribute id, LabelAttribute label, SizeAttribute size)
            : base("toggleButton", new IAttribute[] { id, label, size })
        {
        }

        private ToggleButtonMsoElement(IdAttribute id, SizeAttribute size)
            : base("toggleButton", new IAttribute[] { id, size })
        {
        }

        private ToggleButtonMsoElement(IdAttribute id, SizeAttribute size, ShowLabelAttribute showLabel)
            : base("toggleButton", new IAttribute[] { id, size, showLabel })
        {
        }

        /// <summary>
        /// Adds no label or showLabel attribute, only the id and the size.
        /// </summary>
        public static ToggleButtonMsoElement Create(string idMso, Size size)
            => new ToggleButtonMsoElement(new IdAttribute(new BuiltinProperty(idMso)), new SizeAttribute(size));

        public static ToggleButtonMsoElement Create(string idMso, Size size, bool showLabel)
            => new ToggleButtonMsoElement(
                new IdAttribute(new BuiltinProperty(idMso)),
                new SizeAttribute(size),
                new ShowLabelAttribute(showLabel));

        /// <summary>
        /// The label here is a fixed text property placed between id and size, whereas the
        /// showLabel overload puts its extra attribute after size.
        /// </summary>
        public static ToggleButtonMsoElement Create(string idMso, string label, Size size)
            => new ToggleButtonMsoElement(
                new IdAttribute(new BuiltinProperty(idMso)),
                new LabelAttribute(new Property(label)),
                new SizeAttribute(size));
    }
}
