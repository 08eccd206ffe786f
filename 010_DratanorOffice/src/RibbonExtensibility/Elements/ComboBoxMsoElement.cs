/*
 * Builds "comboBox" elements for built-in Office combo boxes, each named by an idMso wrapped in a
 * BuiltinProperty. Each of the four Create overloads maps to one of the four private constructors:
 * id alone, or id with a label, with a showLabel flag, or with a showLabel flag and a size string.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;

namespace Dratanor.Office.Extensibility.Elements
{
	/// <summary>
	/// Represents a combobox built into the MS Office UI
	/// </summary>
	public class ComboBoxMsoElement : RibbonElement, IBoxChild
	{
		#region Constructor

		private ComboBoxMsoElement(IdAttribute id) : base("comboBox", new RibbonAttribute[] { id }) { }

		private ComboBoxMsoElement(IdAttribute id, LabelAttribute label) : base("comboBox", new RibbonAttribute[] { id, label }) { }

		private ComboBoxMsoElement(IdAttribute id, ShowLabelAttribute showLabel) : base("comboBox", new RibbonAttribute[] { id, showLabel }) { }

		/// <summary>
		/// Only this overload carries a size, and it is a SizeStringAttribute rather than the Size
		/// value that buttons and galleries use.
		/// </summary>
		private ComboBoxMsoElement(IdAttribute id, ShowLabelAttribute showLabel, SizeStringAttribute sizeString) : base("comboBox", new RibbonAttribute[] { id, showLabel, sizeString }) { }

		#endregion

		#region Factory Methods

		public static ComboBoxMsoElement Create(string idMso)
		{
			return new ComboBoxMsoElement(new IdAttribute(new BuiltinProperty(idMso)));
		}

		public static ComboBoxMsoElement Create(string idMso, bool showLabel)
		{
			return new ComboBoxMsoElement(new IdAttribute(new BuiltinProperty(idMso)), new ShowLabelAttribute(showLabel));
		}

		public static ComboBoxMsoElement Create(string idMso, bool showLabel, int size)
		{
			// The integer size is passed unchanged to SizeStringAttribute.
			return new ComboBoxMsoElement(new IdAttribute(new BuiltinProperty(idMso)), new ShowLabelAttribute(showLabel), new SizeStringAttribute(size));
		}

		public static ComboBoxMsoElement Create(string idMso, string label)
		{
			return new ComboBoxMsoElement(new IdAttribute(new BuiltinProperty(idMso)), new LabelAttribute(new Attributes.Property(label)));
		}

		#endregion
	}
}
