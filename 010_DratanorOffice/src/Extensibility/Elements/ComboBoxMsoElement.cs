using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;

namespace Dratanor.Office.Extensibility.Elements
{
    public class ComboBoxMsoElement : ElementBase, IBoxChild, IElement, IChild, IGroupChild
    {
        // Methods
        public static ComboBoxMsoElement Create(string idMso)
            => new ComboBoxMsoElement(IdAttribute.BuiltIn(idMso));

        public static ComboBoxMsoElement Create(string idMso, bool showLabel)
            => new ComboBoxMsoElement(IdAttribute.BuiltIn(idMso), new ShowLabelAttribute(showLabel));

        /// <summary>
        /// The integer size goes into a SizeStringAttribute stored after showLabel; this overload
        /// cannot set a label.
        /// </summary>
        public static ComboBoxMsoElement Create(string idMso, bool showLabel, int size)
            => new ComboBoxMsoElement(IdAttribute.BuiltIn(idMso), new ShowLabelAttribute(showLabel), new SizeStringAttribute(size));

        /// <summary>
        /// A fixed label text wrapped in a Property; this overload does not set showLabel.
        /// </summary>
        public static ComboBoxMsoElement Create(string idMso, string label)
            => new ComboBoxMsoElement(IdAttribute.BuiltIn(idMso), new LabelAttribute(new Property(label)));

        /// <summary>
        /// Builds "comboBox" elements for built-in Office combo boxes identified by idMso. The four
        /// Create overloads add at most a fixed label, a showLabel flag, or a showLabel flag plus a
        /// size string. The id is always stored first, followed by only the attributes the chosen
        /// overload supplies.
        /// </summary>
        private ComboBoxMsoElement(IdAttribute id)
            : base("comboBox", new IAttribute[] { id })
        {
        }

        private ComboBoxMsoElement(IdAttribute id, LabelAttribute label)
            : base("comboBox", new IAttribute[] { id, label })
        {
        }

        private ComboBoxMsoElement(IdAttribute id, ShowLabelAttribute showLabel)
            : base("comboBox", new IAttribute[] { id, showLabel })
        {
        }

        private ComboBoxMsoElement(IdAttribute id, ShowLabelAttribute showLabel, SizeStringAttribute sizeString)
            : base("comboBox", new IAttribute[] { id, showLabel, sizeString })
        {
        }
    }
}
