/*
 * Builds "button" elements that point at built-in Office controls by their idMso instead of at
 * add-in callbacks, so no callback names are attached. Each Create overload picks a private
 * constructor that stores the id first, then only the attributes that overload was given.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;

namespace Dratanor.Office.Extensibility.Elements
{
    public class ButtonMsoElement : ElementBase, IBoxChild, IElement, IChild, IGroupChild
    {
        public static ButtonMsoElement Create(string idMso, Dratanor.Office.Extensibility.Attributes.Size size)
            => new ButtonMsoElement(IdAttribute.BuiltIn(idMso), new SizeAttribute(size));

        // Methods
        public static ButtonMsoElement Create(string idMso, Dratanor.Office.Extensibility.Attributes.Size size, bool showLabel)
            => new ButtonMsoElement(IdAttribute.BuiltIn(idMso), new SizeAttribute(size), new ShowLabelAttribute(showLabel));

        /// <summary>
        /// The label is a fixed text wrapped in a Property, not a callback, and is stored between
        /// the id and the size.
        /// </summary>
        public static ButtonMsoElement Create(string idMso, string label, Dratanor.Office.Extensibility.Attributes.Size size)
            => new ButtonMsoElement(IdAttribute.BuiltIn(idMso), new LabelAttribute(new Property(label)), new SizeAttribute(size));

        private ButtonMsoElement(IdAttribute id, LabelAttribute label, SizeAttribute size)
            : base("button", new IAttribute[] { id, label, size })
        {
        }

        private ButtonMsoElement(IdAttribute id, SizeAttribute size)
            : base("button", new IAttribute[] { id, size })
        {
        }

        private ButtonMsoElement(IdAttribute id, SizeAttribute size, ShowLabelAttribute showLabel)
            : base("button", new IAttribute[] { id, size, showLabel })
        {
        }
    }
}
